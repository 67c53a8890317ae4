/*
 * Each time it is enabled, shows the stored story progress over InGameTSVManager's stage count.
 * Before the first race it shows _Hand, pushes the buttons' parents to z = 100 and turns their
 * colliders off.
 */
using UnityEngine;

public class ModeController : MonoBehaviour
{
	public TextMesh storyProgress;
	[SerializeField]
	private Collider[]		_Buttons;
	[SerializeField]
	private GameObject		_Hand;
	
	void OnEnable()
	{
		storyProgress.text = string.Format("{0}/{1}",PlayerPrefs.GetInt("storyProgress", 0), InGameTSVManager.instance.StagesCount);
	}
	
	void Start()
	{
		if(Global.RacesPlayed == 0)
		{
			Vector3 btnPos = Vector3.zero; 
			_Hand.SetActive(true);
			for (int i = 0; i < _Buttons.Length; i++) 
			{
				// The parent moves, not the collider's own object.
				btnPos = _Buttons[i].transform.parent.localPosition;
				btnPos.z = 100;
				_Buttons[i].transform.parent.localPosition = btnPos;
				_Buttons[i].enabled = false;
			}
		}
	}
}
