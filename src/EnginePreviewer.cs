/*
 * Preview window for an engine sound event. OnGUI draws a centred 500 by 400 window whose controls
 * start and stop the event and set its rpm and load through Engine. In direct mode the sliders
 * pass rpm and load straight through. In the simple engine model, rpm eases toward the target and
 * load comes from how far rpm still has to climb. Both values are sent on every window draw.
 */
using Fabric.SoundPack;
using UnityEngine;

public class EnginePreviewer : MonoBehaviour
{
	public string eventName = string.Empty;

	public float _minRpm;
	public float _maxRpm= 6000f;
	public float _minLoad;
	public float _maxLoad = 1f;

	public float rpmSmooth = 0.1f;
	public float loadSmooth = 0.1f;

	public float targetRpm = 1000f;

	private float currentRpm = 0f;

	public float targetLoad;
	private float currentload = 0f;

	/// <summary>
	/// isPlaying starts true and prevIsPlaying false, so the first window draw sees a change and
	/// starts the engine.
	/// </summary>
	private bool isPlaying = true;
	private bool prevIsPlaying = false;
	public bool simpleEngineModel = false;

	void DoMyWindow(int windowID)
	{
		GUILayout.Space(20f);
		GUILayout.BeginHorizontal();
		isPlaying = GUILayout.Toggle(isPlaying, isPlaying ? "Stop Engine" : "Start Engine", "Button");
		
		if (isPlaying != prevIsPlaying)
		{
			if (isPlaying)
			{
				Engine.Start(eventName);

				// Smoothing starts again from zero on each start.
				currentRpm = 0;
				currentload = 0;
			}
			else
			{
				Engine.Stop(eventName);
			}
			prevIsPlaying = isPlaying;
		}


		GUILayout.EndHorizontal();
		GUILayout.Space(20f);

		GUILayout.BeginHorizontal("Box");
		GUILayout.Label("RPM: ", GUILayout.MaxWidth(100));
		targetRpm = GUILayout.HorizontalSlider(targetRpm, _minRpm, _maxRpm);
		GUILayout.Label(targetRpm.ToString("F2"), GUILayout.MaxWidth(64));
		GUILayout.EndHorizontal();
			
		GUILayout.BeginHorizontal("Box");
		GUILayout.Label("Load: ", GUILayout.MaxWidth(100));

		if( !simpleEngineModel ){
			targetLoad = GUILayout.HorizontalSlider(targetLoad, 0, 1);
			GUILayout.Label(targetLoad.ToString("F2"), GUILayout.MaxWidth(64));
		}
		else
		{
			// In the simple model this slider only displays the derived load; its return value is
			// ignored.
			GUILayout.HorizontalSlider(currentload, 0, 1);
			GUILayout.Label(currentload.ToString("F2"), GUILayout.MaxWidth(64));
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(10f);
		simpleEngineModel = GUILayout.Toggle(simpleEngineModel, "Simple Engine Model");
		if( simpleEngineModel ){
			GUILayout.BeginHorizontal("Box");
			GUILayout.Label("RPM Smooth: ", GUILayout.MaxWidth(100));
			rpmSmooth = GUILayout.HorizontalSlider(rpmSmooth, 0, 1);
			GUILayout.Label(rpmSmooth.ToString("F2"), GUILayout.MaxWidth(64));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal("Box");
			GUILayout.Label("Load Smooth: ", GUILayout.MaxWidth(100));
			loadSmooth = GUILayout.HorizontalSlider(loadSmooth, 0, 0.01f );
			GUILayout.Label(loadSmooth.ToString("F3"), GUILayout.MaxWidth(64));
			GUILayout.EndHorizontal();

			// Easing is applied per GUI call, so its speed depends on how often OnGUI runs; e.g. a
			// smooth of 0.1 closes 10% of the gap each call.
			currentRpm += (targetRpm - currentRpm) * rpmSmooth;
			// Load is 0.5 when rpm has reached the target, 1 when rpm is 100 below it and 0 when
			// 100 above; values outside 0..1 are not clamped.
			float tmpLoad = ((targetRpm-currentRpm) * 0.01f + 1) * 0.5f;
			currentload += (tmpLoad - currentload) * loadSmooth;
		}
		else
		{
			currentRpm = targetRpm;
			currentload = targetLoad;
		}
			
		Engine.SetRPM(eventName, currentRpm);
		Engine.SetLoad(eventName, currentload);
	}


	void Start()
	{
		isPlaying = true;
	}

	void OnGUI()
	{
		Rect windowRect = new Rect(350, 250, 500, 400);
        windowRect.x = (Screen.width - windowRect.width) / 2;
        windowRect.y = (Screen.height - windowRect.height) / 2;

        GUI.Window(0, windowRect, DoMyWindow, eventName + " - Fabric Powered Sound Pack");
	}
}
