/*
 * Sets a UI Text to the current localization font, or built-in Arial when none is set, on wake and
 * each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontLabelCanvas : MonoBehaviour {
	[SerializeField]
	protected Text display;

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
		// Assigns only when the font differs, so repeated enables leave it untouched.
		if (LocalizationManager.CurrentFont != display.font) {
			if(LocalizationManager.CurrentFont){
				display.font = LocalizationManager.CurrentFont;
			}else{
				display.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
			}
		}
	}
	
	private void Reset(){
		display = GetComponent<Text> ();
	}
}
