using UnityEngine;

/// <summary>
/// An avatar picker that numbers its buttons in array order and gives each the sprite at the same
/// index. It highlights the button matching Global.PlayerAvatarID. Choosing stores the id at once,
/// and SaveChoosen only hides the popup.
/// </summary>
public class AvatarPopup : MonoBehaviour
{
	public AvatarButton[] avatarButtons;

	public Sprite[] avatarSprites;

	private void Start()
	{
		this.Init();
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	private void Init()
	{
		for (int i = 0; i < this.avatarButtons.Length; i++)
		{
			this.avatarButtons[i].id = i;
			// avatarSprites needs at least as many entries as avatarButtons.
			this.avatarButtons[i].avatar.sprite = this.avatarSprites[i];
			this.avatarButtons[i].popup = this;
			this.SelectChoosen();
		}
	}

	public void Choosen(int id)
	{
		Global.PlayerAvatarID = id;
		this.SelectChoosen();
	}

	public void SaveChoosen()
	{
		base.gameObject.SetActive(false);
	}

	private void SelectChoosen()
	{
		// Exactly one highlight shows when the stored id is a valid index; otherwise none does.
		for (int i = 0; i < this.avatarButtons.Length; i++)
		{
			if (Global.PlayerAvatarID == i)
			{
				this.avatarButtons[i].selection.SetActive(true);
			}
			else
			{
				this.avatarButtons[i].selection.SetActive(false);
			}
		}
	}
}
