/*
 * Moves the object back and forth along x at xDelta / timeToMax units per second between
 * startPosition.x - xDelta and startPosition.x + xDelta, keeping y and z at their start values.
 * The first leg goes right from the start and covers xDelta; later legs cover 2 * xDelta. For
 * example, xDelta 2 and timeToMax 1 give 2 units/s: 1 s for the first leg, then 2 s per leg.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour 
{
	public float xDelta;
	public float timeToMax;
	
	private Vector3 startPosition;
	private float time = 0;
	private bool goRight = true;
	
	void Start () 
	{
		startPosition = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		time += Time.deltaTime;
		
		if(goRight)
		{
			float newXPos = gameObject.transform.position.x + xDelta / timeToMax * Time.deltaTime;
			
			if(newXPos >= startPosition.x + xDelta)
			{
				time = 0;
				goRight = !goRight;
				// Snapping to the bound keeps overshoot from adding up over the bounces.
				gameObject.transform.position = new Vector3(startPosition.x + xDelta, startPosition.y, startPosition.z);
			}
			else
			{
				gameObject.transform.position = new Vector3(newXPos, startPosition.y, startPosition.z);
			}
		}
		else
		{
			float newXPos = gameObject.transform.position.x - xDelta / timeToMax * Time.deltaTime;
			
			if(newXPos <= startPosition.x - xDelta)
			{
				time = 0;
				goRight = !goRight;
				gameObject.transform.position = new Vector3(startPosition.x - xDelta, startPosition.y, startPosition.z);
			}
			else
			{
				gameObject.transform.position = new Vector3(newXPos, startPosition.y, startPosition.z);
			}
		}
	}
}
