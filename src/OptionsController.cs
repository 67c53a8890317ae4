/*
 * Settings pane that cycles the steering mode (three options) and acceleration mode (two options)
 * by index and shows their translated labels. OnEnable loads both indexes from PlayerPrefs, and
 * OnDisable writes them back only if either one changed. The pane re-translates its labels on the
 * menu's RefreshEvent, for example after a language change. The blendaFake object is visible while
 * GPSManager reports the player is not logged in.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour {

	/// <summary>
	/// Public and static, so every instance shares this array, and its entries are overwritten with
	/// translated text.
	/// </summary>
	public static string[] steeringMode = new string[3] { "tilt", "buttons", "swipe" };
	private readonly string[] accelerationMode = new string[2] { "auto", "manual" };

	public TextMesh textSteering;
	public TextMesh textAcceleration;
    public TextMesh textLeaderBoards;
    public TextMesh lang;
	public GameObject colliderLock;

    [SerializeField] private GameObject signInBtn = null;
    [SerializeField] private GameObject blendaFake = null;

	private int startSteering = -1;
	private int currentSteering = -1;
	private int startAcceleration = -1;
	private int currentAcceleration = -1;

    void Update()
    {
        blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());
    }

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps exactly one Refresh handler while the
	/// pane is open.
	/// </summary>
	void OnEnable () 
	{
        MenuController.instance.RefreshEvent += Refresh;
		steeringMode[0] = Translations.Get("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get("button_settings_Steer_swipe");
		accelerationMode[0] = Translations.Get("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get("button_settings_Acceleration_manual");
        blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());
		// The stored values are used directly as array indexes, so they must lie in 0..2 for
		// steering and 0..1 for acceleration.
		startSteering = PlayerPrefs.GetInt("steering", 0);
		currentSteering = startSteering;

		startAcceleration = PlayerPrefs.GetInt("acceleration", 0);
		currentAcceleration = startAcceleration;
		UpdatePane();
	}
	
	void OnDisable()
	{
		MenuController.instance.RefreshEvent -= Refresh;
		if(startSteering != currentSteering || startAcceleration != currentAcceleration)
		{
			// Both keys are written together even when only one of them changed.
			PlayerPrefs.SetInt("steering", currentSteering);

			PlayerPrefs.SetInt("acceleration", currentAcceleration);
		}
	}

	private void UpdatePane()
	{
		steeringMode[0] = Translations.Get("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get("button_settings_Steer_swipe");
		accelerationMode[0] = Translations.Get("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get("button_settings_Acceleration_manual");
		textSteering.text = steeringMode[currentSteering];
        blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());

		textAcceleration.text = accelerationMode[currentAcceleration];
        // Every redraw lifts the input blocker a tenth of a second later, including the redraw
        // triggered by returning from the language menu.
        Invoke("HideColliderLock", 0.1f);

	}

	private void ToggleSteering()
	{
		// Wraps 0, 1, 2, back to 0.
		if(++currentSteering > 2) currentSteering = 0;
		UpdatePane();
	}

	private void ToggleAcceleration()
	{
		// Alternates between 0 and 1.
		if(++currentAcceleration > 1) currentAcceleration = 0;
		UpdatePane();
	}


    private void LogToLeaderBoards()
    {
        GPSManager.instance.LogIn(false);
        GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.OneWay);
    }
	public void ToggleLanguage()
	{
		MenuController.instance.OpenLanguage();
		// Blocks input on this pane while the language menu is open.
		colliderLock.SetActive(true);
	}

    public void Refresh() { UpdatePane(); }
	public void HideColliderLock(){colliderLock.SetActive(false);}
}
