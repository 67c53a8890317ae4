/*
 * Replaces the scene's rain and snow objects with prefab copies loaded from resources. It also
 * picks the sky material and colour-grading texture for the ride's time of day, and shows or hides
 * weather by the player's effects setting. Awake does the replacement and the sky and grading
 * setup, then publishes the instance in the static I, and Start applies the weather. Rain and snow
 * are kept exclusive, since enabling either one deactivates the other. FlashAnimation briefly
 * raises the colour effect's blend amount and brings it back to zero.
 */
using UnityEngine;
using System.Collections;

public class WeatherController : MonoBehaviour {
	private const float blendMax = 0.5f;
	private const float speedOfFlashAnim = 5;

	[SerializeField] GameObject[] _rainObjs;
	[SerializeField] GameObject[] _snowObjs;

	private AmplifyColorEffect colorController;

	private int skyMatIndex;
	private int ampTextIndex;

	public static WeatherController I;

	void Awake () {
		for (int i = 0; i < _snowObjs.Length; i++) {
			// Loads a prefab with the same name as the scene object and instantiates it.
			GameObject go = GameObject.Instantiate(Resources.Load("WeatherReplace/" + _snowObjs[i].name)) as GameObject;
			// The prefab's own local pose is read before reparenting and reapplied after, because
			// SetParent keeps the world pose by default and would change these local values.
			Vector3 position = go.transform.localPosition;
			Quaternion rotation = go.transform.localRotation;
			Vector3 localScale = go.transform.localScale;
			go.transform.SetParent(_snowObjs[i].transform.parent);
			go.transform.localPosition = position;
			go.transform.localRotation = rotation;
			go.transform.localScale = localScale;
			_snowObjs[i] = go;
		}
		for (int i = 0; i < _rainObjs.Length; i++) {
			GameObject go = GameObject.Instantiate(Resources.Load("WeatherReplace/" + _rainObjs[i].name)) as GameObject;
			Vector3 position = go.transform.localPosition;
			Quaternion rotation = go.transform.localRotation;
			Vector3 localScale = go.transform.localScale;
			go.transform.SetParent(_rainObjs[i].transform.parent);
			go.transform.localPosition = position;
			go.transform.localRotation = rotation;
			go.transform.localScale = localScale;
			_rainObjs[i] = go;
		}

		if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
			SetSkyMaterial(DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeOfDayId);
		else
			SetSkyMaterial(InGameTSVManager.instance.GetTimeOfDay(StageController.s_currentStageID));
		// colorController must exist before SetAmplifierTexture runs, since that method writes to
		// it.
		colorController = GameController.instance.carCamera.gameObject.AddComponent<AmplifyColorEffect>();
		colorController.QualityLevel = AmplifyColor.Quality.Mobile;
		SetAmplifierTexture(TimeOfDay());
		I = this;

	}

	void Start () {
		UpdateFxSettings();
	}

	// The ride's time of day: a daily race's own while daily updates are on, else its stage's.
	public static int TimeOfDay() {
		return KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race ? DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeOfDayId : InGameTSVManager.instance.GetTimeOfDay(StageController.s_currentStageID);
	}

	public void UpdateFxSettings () {
		int defaultValue = 1;
		// The key defaults to 1, so effects are on when it has never been saved.
		if (PlayerPrefs.GetInt("fxEnabled", defaultValue) == 1)
			SetWeatherFx();
		else {
			EnableSnow(false);
			EnableRain(false);
		}
	}

	private void SetWeatherFx() {
		// Stays 0, meaning no weather, for a daily race while daily updates are off.
		int weatherId = 0;

		if (Global.playModeType != Global.PlayModeType.daily_race)
			weatherId = InGameTSVManager.instance.GetWeatherID (StageController.s_currentStageID);
		else if (KIllSwitch.dailyUpdate)
			weatherId = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.weatherId;

		// Both are cleared first, so any id other than 1 or 2 leaves no weather active.
		EnableSnow(false);
		EnableRain(false);

		/// Snow
		if (weatherId == 1)
			EnableSnow();
		/// Rain
		else if(weatherId == 2)
			EnableRain();
	}

	private void SetSkyMaterial(int id) {
		// Example: scene type night_city with id 2 loads SkyboxMats/night_city_sky_2.
		GameController.instance.SkyRenderer.material = Resources.Load<Material>("SkyboxMats/" + Global.sceneType + "_sky_" + id);
	}

	public void EnableSnow(bool enable = true) {
		foreach (GameObject go in _rainObjs)
			go.SetActive(false);
		foreach (GameObject go in _snowObjs)
			go.SetActive(enable);
	}

	public void EnableRain(bool enable = true) {
		foreach (GameObject go in _rainObjs)
			go.SetActive(enable);
		foreach (GameObject go in _snowObjs)
			go.SetActive(false);
	}

	private void SetAmplifierTexture(int id) {
		Texture tex = Resources.Load<Texture>("AmplifierTextures/" + Global.sceneType + "_texture_" + id);
		// A missing texture disables the effect instead of grading with no lookup table.
		if (tex == null) {
			colorController.LutTexture = null;
			colorController.enabled = false;
		}
		else {
			colorController.LutTexture = tex;
			colorController.enabled = true;
		}

		// Time-of-day id 2 or a night city scene spawns the moon, and any other case spawns the
		// scene's sun prefab.
		if (id == 2 || Global.sceneType == Global.SceneType.night_city) {
			GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("moon"));
		}
		else {
			GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("sun_" + Global.sceneType));
		}
	}


	private float currentBlend {
		get {
			return colorController.BlendAmount;
		}
		set {
			colorController.BlendAmount = value;
		}
	}

	public void FlashAnimation() {
		StartCoroutine(Flash());
	}

	private IEnumerator Flash() {
		// At speed 5 the rise to 0.5 takes about 0.1 s and the fall takes about 0.1 s more. The
		// last step can overshoot below zero, so the blend is set to exactly 0 at the end.
		while (currentBlend < blendMax)
		{
			currentBlend += Time.deltaTime * speedOfFlashAnim;
			yield return null;
		}

		while (currentBlend > 0)
		{
			currentBlend -= Time.deltaTime * speedOfFlashAnim;
			yield return null;
		}

		currentBlend = 0;
	}
}
