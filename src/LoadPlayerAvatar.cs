/*
 * Shows the multiplayer avatar on this UI Image by copying the sprite whenever Multiplayer.online
 * reports it ready, at start, on enable and on every frame.
 */
using UnityEngine;

public class LoadPlayerAvatar : MonoBehaviour
{
	UnityEngine.UI.Image avatar;
	// Use this for initialization
	void Start ()
	{
		avatar = GetComponent<UnityEngine.UI.Image>();
		if(Multiplayer.online.AvatarIsReady())
			avatar.sprite = Multiplayer.online.getAvatar();
	}
	
	void OnEnable()
	{
		// OnEnable can run before Start, so the Image is looked up here when not yet cached.
		if(avatar == null)
			avatar = GetComponent<UnityEngine.UI.Image>();

		if(Multiplayer.online.AvatarIsReady())
			avatar.sprite = Multiplayer.online.getAvatar();
	}
	
	void Update()
	{
		// Runs every frame, so the sprite is reassigned repeatedly once ready, picking up any
		// later change.
		if(Multiplayer.online.AvatarIsReady())
		avatar.sprite = Multiplayer.online.getAvatar();
	}
}
