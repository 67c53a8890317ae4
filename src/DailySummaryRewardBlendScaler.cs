/*
 * Stretches this object between two markers: its x goes to the midpoint of left and right and its
 * x scale to their distance. This runs once at Start and each frame while onUpdate is set.
 */
using UnityEngine;

public class DailySummaryRewardBlendScaler : MonoBehaviour {
	public GameObject left;
	public GameObject right;

	public bool onUpdate;

	void Start () {
		ScaleObject ();
	}
	
	// Update is called once per frame
	void Update () {
		if(onUpdate)
		{
			ScaleObject();
		}
	}

	void ScaleObject()
	{
		Vector3 tempPos = transform.position;
		tempPos.x = left.transform.position.x + (right.transform.position.x - left.transform.position.x) / 2;
		Vector3 tempScale = transform.localScale;
		tempScale.x = right.transform.position.x - left.transform.position.x;
		
		transform.position = tempPos;
		transform.localScale = tempScale;
	}
}
