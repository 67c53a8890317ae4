using UnityEngine;

public class Tabs : MonoBehaviour
{
	[SerializeField]
	private Color _ActiveTabColor;
	[SerializeField]
	private Color _InactiveTabColor;
	[SerializeField]
	private TextMesh[] _TabTexts;
	[SerializeField]
	private GameObject _Selector;

	private int _LastActive;

	public void Activate(int index)
	{
		if (index == _LastActive)
		{
			//Ya me encontraba activado
			return;
		}
		//Mover flecha
		_Selector.transform.position = _TabTexts[index].gameObject.transform.position;

		//Desactivar la última tab
		_TabTexts[_LastActive].color = _InactiveTabColor;

		//Activar nueva tab
		_TabTexts[index].color = _ActiveTabColor;

		_LastActive = index;
	}
}
