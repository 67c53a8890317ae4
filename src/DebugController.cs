/*
 * Awake destroys the object this component sits on. Update averages the framerate over windows of
 * about 0.1 s: it counts frames until m_timeCounter reaches m_refreshTime, then stores frames
 * divided by elapsed time and resets both counters.
 */
using UnityEngine;

public class DebugController : MonoBehaviour {

	private enum Weather
	{
		Rain,
		Snow,
		None
	}

	public GUIStyle customButton;

	public int UnlockedLevels;
	public bool unlockLevels;
	private bool disableRest;

	private float scaledWidth
	{
		get
		{
			// Ratio of the screen to a 1600 by 900 reference, e.g. a width of 1920 gives 1.2.
			return Screen.width / 1600f;
		}
	}
	
	private float scaledHeight
	{
		get
		{
			return Screen.height / 900f;
		}
	}

	#region Framerate
	private int m_frameCounter = 0;
	private float m_timeCounter = 0.0f;
	private float m_lastFramerate = 0.0f;
	private float m_refreshTime = 0.1f;
	#endregion

	private Weather currentWeather;

	void Awake()
	{
		Destroy (gameObject);
	}

	void Update () {
		if (m_timeCounter < m_refreshTime)
		{
			m_timeCounter += Time.deltaTime;
			m_frameCounter++;
		}
		else
		{
			m_lastFramerate = m_frameCounter/m_timeCounter;
			m_frameCounter = 0;
			m_timeCounter = 0.0f;
		}
	}

	private bool langActive;

}
