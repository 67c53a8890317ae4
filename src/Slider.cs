/*
 * Lets a touch-dragged button on a bar set a saved option. Start measures the bar's x span, then
 * calls UpdateSlider to place the button from PlayerPrefs. While dragging is true, Update keeps
 * the button on the bar. On release, SetNewValue turns the button's x into a value, saves it and
 * applies it to music, sound, quality, traffic or the fx switch, chosen by sliderMode.
 */
using UnityEngine;

public class Slider : MonoBehaviour {
	public GameObject sliderBar;
	public GameObject sliderButton;
	public SliderMode sliderMode;
	public Vector2 range = new Vector2(0, 1);
	public TextMesh valueText;
	/// <summary>
	/// Set by SliderButton on touch-down and cleared at the end of SetNewValue; Update acts only
	/// while it is true.
	/// </summary>
	[System.NonSerialized]
	public bool dragging = false;

	private float xMin;
	private float xMax;

	// Use this for initialization
	void Start () 
	{
		// Bar ends in world x are the position minus and plus half the renderer's world width,
		// e.g. position 1 and width 4 give −1 and 3.
		xMin = sliderBar.transform.position.x - (sliderBar.GetComponent<Renderer>().bounds.size.x / 2);
		xMax = sliderBar.transform.position.x + (sliderBar.GetComponent<Renderer>().bounds.size.x / 2);

		UpdateSlider();
	}

    void Update()
    {
        if (dragging)
        {
            // Clamping keeps the fraction SetNewValue computes later between 0 and 1.
            if (sliderButton.transform.position.x < xMin) sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
            else if (sliderButton.transform.position.x > xMax) sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);

            if (sliderMode == SliderMode.fx)
            {
                float xMean = (xMin + xMax) / 2;

                // fx acts as an on/off switch: the button jumps to the nearer end, and an exact
                // midpoint counts as the xMin end.
                if (sliderButton.transform.position.x > xMean) sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
                else sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
            }

        }
    }

    public void SetNewValue()
    {
        float sliderWidth = xMax - xMin;
        // e.g. xMin −2, xMax 2 and the button at 1 give (1 + 2) / 4 = 0.75, which the default
        // range (0, 1) leaves at 0.75.
        float percent = (sliderButton.transform.position.x - xMin) / sliderWidth;

        percent = range.x + (range.y - range.x) * percent;

        if (sliderMode == SliderMode.music)
        {

            PlayerPrefs.SetFloat("musicValue", percent);
            SoundManager.instance.SetMusicVolume(percent);
        }
        else if (sliderMode == SliderMode.sound)
        {
            PlayerPrefs.SetFloat("soundValue", percent);
            SoundManager.instance.SetSoundVolume(percent);

            // Engine volume follows only when an EngineSoundController instance exists.
            if (EngineSoundController.instance != null)
                EngineSoundController.instance.SetVolume(percent);
        }
        else if (sliderMode == SliderMode.graphics)
        {
            // Three steps: 0.5 fails this test and takes the middle branch, which centres the
            // button, sets quality level 2 and stores 1, the index UpdateSlider maps back to the
            // centre.
            if (percent <= 0.33f)
            {
                sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(0, false);
                PlayerPrefs.SetInt("graphics", 0);
            }
            else if (percent <= 0.66f)
            {
                sliderButton.transform.position = new Vector3((xMin + xMax) / 2, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(2, false);
                PlayerPrefs.SetInt("graphics", 1);
            }
            else
            {
                sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(4, false);
                PlayerPrefs.SetInt("graphics", 2);
            }

        }
        else if (sliderMode == SliderMode.traffic)
        {
            PlayerPrefs.SetFloat("traffic", percent);
            valueText.text = percent.ToString("P0");
        }
        else if (sliderMode == SliderMode.fx)
        {
            // Rounds to 0 or 1, matching the two ends UpdateSlider places the button at.
            percent = Mathf.RoundToInt(percent);
            PlayerPrefs.SetInt("fxEnabled", (int)percent);

            if (valueText)
                valueText.text = percent.ToString("P0");

            // Weather fx are refreshed only when a WeatherController exists and the active scene
            // is not named MainMenu.
            if (WeatherController.I)
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu")
                    WeatherController.I.UpdateFxSettings();
        }

        // Ends the drag, so Update leaves the button alone until the next touch-down.
        dragging = false;

    }

    void UpdateSlider() {

        float xPosition = xMin;
        if (sliderMode == SliderMode.music)
        {

            // The button goes to the saved fraction of the bar width, e.g. the default 0.5 puts it
            // at the centre.
            xPosition = xPosition + ((xMax - xMin) * PlayerPrefs.GetFloat("musicValue",.5f));


        }
        else if (sliderMode == SliderMode.sound)
        {

            xPosition = xPosition + ((xMax - xMin) * PlayerPrefs.GetFloat("soundValue", .5f));

        }
        else if (sliderMode == SliderMode.graphics)
        {
            int graphicsSetting = PlayerPrefs.GetInt("graphics", 0);

            // A saved index other than 0, 1 or 2 leaves the button at xMin.
            switch (graphicsSetting)
            {
                case 0: xPosition = xMin;
                    break;
                case 1: xPosition = (xMin + xMax) / 2;
                    break;
                case 2: xPosition = xMax;
                    break;
            }

        }
        else if (sliderMode == SliderMode.traffic)
        {
            xPosition = xPosition + ((xMax - xMin) * PlayerPrefs.GetFloat("traffic", .5f));
        }
        else if (sliderMode == SliderMode.fx)
        {
            int defaultValue = 1;
            int value = PlayerPrefs.GetInt("fxEnabled", defaultValue);

            switch (value)
            {
                case 0:
                    xPosition = xMin;
                    break;

                case 1:
                    xPosition = xMax;
                    break;
            }

        }

        Vector3 newButtonPos = sliderButton.transform.position;
        newButtonPos.x = xPosition;

        sliderButton.transform.position = newButtonPos;
    }

    public enum SliderMode
    {

        music,
        sound,
        graphics,
        traffic,
        fx
    }
}
