/*
 * Timed slideshow driven by iTween fades. At Start every listed object fades to transparent over
 * one second. At each entry's time, the previous entry fades out and the next one in array order
 * fades in.
 */
using UnityEngine;

public class GameObjectFadeController : MonoBehaviour {
	
	public GameObjectWithTime[] GameObjectWithTime;
	
	private int index = 0;
	
	// Use this for initialization
	void Start () {
		for (int i = 0; i < GameObjectWithTime.Length; i++) {
			
			iTween.FadeTo(GameObjectWithTime [i].gameObject, iTween.Hash("alpha",  0.0f, "time", 1.0f));
		}
		
		for (int i = 0; i < GameObjectWithTime.Length; i++) {
			Invoke ("SwitchCamera", GameObjectWithTime [i].time);
		}
	}
	
	void SwitchCamera () {
		if (index > 0) {
			iTween.FadeTo(GameObjectWithTime [index - 1].gameObject, iTween.Hash("alpha",  0.0f, "time", 1.0f));
		}
		iTween.FadeTo(GameObjectWithTime [index].gameObject, iTween.Hash("alpha",  1.0f, "time", 1.0f));
		
		index ++;
	}
}


/// <summary>
/// Pairs an object with the delay, in seconds after Start, at which the controllers above reveal
/// it.
/// </summary>
[System.Serializable]
public class GameObjectWithTime {
	public GameObject gameObject;
	public float time;
}
