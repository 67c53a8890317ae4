/*
 * Runs the settings pane for steering, acceleration, lights and horn. On enable it loads
 * translated mode labels and the saved steering and acceleration indices. The toggles cycle those
 * indices in memory only. On disable they are written to PlayerPrefs and applied to the player
 * object, and only if either one changed; this may also restart the tutorial. Lights and horn are
 * saved at once on each toggle.
 */
using UnityEngine;

public class GameOptionController : MonoBehaviour
{
		public TextMesh textSteering;
		public TextMesh textAcceleration;
		public TextMesh textLight;
		public TextMesh textHorn;
		public TextMesh textLang;
	
		public Color colorOn;
		public Color colorOff;

		public GameObject colliderLock;
	
		/// <summary>
		/// Index order must match the stored preference values: 0 tilt, 1 buttons, 2 swipe;
		/// OnEnable replaces these texts with translations.
		/// </summary>
		string[]	steeringMode = new string[] {"tilt", "buttons", "swipe"};
		string[]	accelerationMode = new string[] {"auto", "manual"};
	
		/// <summary>
		/// Start values record what was loaded, so OnDisable can skip saving when nothing changed.
		/// </summary>
		int startSteering = -1;
		int currentSteering = -1;
		int startAcceleration = -1;
		int currentAcceleration = -1;
	
		// Use this for initialization
		void OnEnable ()
		{
				steeringMode [0] = Translations.Get ("button_settings_Steer_tilt");
				steeringMode [1] = Translations.Get ("button_settings_Steer_buttons");
				steeringMode [2] = Translations.Get ("button_settings_Steer_swipe");
				accelerationMode [0] = Translations.Get ("button_settings_Acceleration_auto");
				accelerationMode [1] = Translations.Get ("button_settings_Acceleration_manual");
		
				startSteering = PlayerPrefs.GetInt ("steering", 0);
				currentSteering = startSteering;
				startAcceleration = PlayerPrefs.GetInt ("acceleration", 0);
				currentAcceleration = startAcceleration;
		
				UpdatePane ();
		}
	
		void OnDisable ()
		{
				if (startSteering != currentSteering || startAcceleration != currentAcceleration) {
						
						PlayerPrefs.SetInt ("steering", currentSteering);
						PlayerPrefs.SetInt ("acceleration", currentAcceleration);
						// Index 0 means auto acceleration and tilt steering; any other index turns
						// these off.
						GameController.instance.playerObj.autoAcceleration = currentAcceleration == 0;
						GameController.instance.playerObj.tiltSteering = currentSteering == 0;
						if (TutorialController.ShowTutorial ()) {
								
								GameController.instance.playerObj.currentSpeed = 21;
								GameInterface.instance.tutorialController.gameObject.SetActive (true);
								GameInterface.instance.tutorialController.StartTutorial ();
						}
				}
		}

	
		void UpdatePane ()
		{
				// Stored preferences are used directly as indices, so they must stay within 0–2
				// for steering and 0–1 for acceleration.
				textSteering.text = steeringMode [currentSteering];
				textAcceleration.text = accelerationMode [currentAcceleration];

				// Releases the lock set by ToggleLanguage 0.1 seconds later.
				Invoke ("HideColliderLock", 0.1f);
		}
	
		void ToggleSteering ()
		{
				if (++currentSteering > 2) {
						currentSteering = 0;
				}
		
				UpdatePane ();
		}
	
		void ToggleAcceleration ()
		{
				if (++currentAcceleration > 1) {
						currentAcceleration = 0;
				}
		
				UpdatePane ();
		}

		void ToggleLights ()
		{
				// An unset key reads as 1 (on); a stored value other than 0 or 1 matches neither
				// branch and changes nothing.
				if (PlayerPrefs.GetInt ("lights", 1) == 0) {
						PlayerPrefs.SetInt ("lights", 1);
						textLight.text = "ON";
						textLight.color = colorOn;
				} else if (PlayerPrefs.GetInt ("lights", 1) == 1) {
						PlayerPrefs.SetInt ("lights", 0);
						textLight.text = "OFF";
						textLight.color = colorOff;
				}
		}
	
		void ToggleHorn ()
		{
				if (PlayerPrefs.GetInt ("horn", 1) == 0) {
						PlayerPrefs.SetInt ("horn", 1);
						textHorn.text = "ON";
						textHorn.color = colorOn;
				} else if (PlayerPrefs.GetInt ("horn", 1) == 1) {
						PlayerPrefs.SetInt ("horn", 0);
						textHorn.text = "OFF";
						textHorn.color = colorOff;
				}
		}
	
		public void ToggleLanguage ()
		{
				colliderLock.SetActive (true);
		}
		public void HideColliderLock()
		{
				colliderLock.SetActive (false);
		}
}
