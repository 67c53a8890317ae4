/*
 * Flips every listed object's active state each totalTime seconds. Time is subtracted rather than
 * zeroed, so the leftover carries into the next period.
 */
using UnityEngine;

public class BlinkController : MonoBehaviour
{
	public float totalTime;

	public GameObject[] gameObjects;

	private float time;

	private void Update()
	{
		this.time += Time.deltaTime;
		if (this.time >= this.totalTime)
		{
			for (int i = 0; i < this.gameObjects.Length; i++)
			{
				this.gameObjects[i].SetActive(!this.gameObjects[i].activeSelf);
			}
			this.time -= this.totalTime;
		}
	}
}
