/*
 * An avatar grid cell that sends its id to its owning popup when chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarButton : MonoBehaviour
{
	public Image avatar;

	public int id;

	public GameObject selection;

	public AvatarPopup popup;

	public void Choose()
	{
		if (this.popup != null)
		{
			this.popup.Choosen(this.id);
		}
	}
}
