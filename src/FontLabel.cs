/*
 * Keeps a TextMesh on the current localization font, or built-in Arial when none is set, on wake
 * and each enable.
 */
using UnityEngine;

public class FontLabel : MonoBehaviour {
	[SerializeField]
	protected TextMesh display;

	public void Awake (){
		Refresh ();
	}
	
	public void OnEnable (){
		Refresh ();
	}

	public virtual void Refresh (){
		RefreshFont ();
	}

	private void RefreshFont (){
		if (LocalizationManager.CurrentFont != display.font) {
			if(LocalizationManager.CurrentFont){
				display.font = LocalizationManager.CurrentFont;
			}else{
				display.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
			}
		}
	}

	/// <summary>
	/// Editor callback that fills display from the same GameObject.
	/// </summary>
	private void Reset(){
		display = GetComponent<TextMesh> ();
	}
}
