/*
 * Hides every listed object at Start, then at each entry's time shows the next one in array order
 * and hides the one before it.
 */
using UnityEngine;

public class GameObjectController : MonoBehaviour {
	
	public GameObjectWithTime[] GameObjectWithTime;
	
	private int index = 0;
	
	// Use this for initialization
	void Start () {
		for (int i = 0; i < GameObjectWithTime.Length; i++) {
			
			GameObjectWithTime[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < GameObjectWithTime.Length; i++) {
			Invoke ("SwitchCamera", GameObjectWithTime [i].time);
		}
	}
	
	/// <summary>
	/// Each Invoke runs this once; calls fire in time order but always advance by index, so entries
	/// still appear in array order.
	/// </summary>
	void SwitchCamera () {
		if (index > 0) {
			GameObjectWithTime[index - 1].gameObject.SetActive(false);
		}
		
		GameObjectWithTime[index].gameObject.SetActive(true);
		
		index ++;
	}
}
