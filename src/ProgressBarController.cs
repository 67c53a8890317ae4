/*
 * Draws a progress bar by scaling and shifting its fill along X in proportion to progress.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour {

	public GameObject fill;
	public float maxPosByX;
	public float maxSizeByX;

	public void SetProgress(float progress) {
		Vector3 tempScale = fill.transform.localScale;
		// progress is not clamped; e.g. 0.5 with maxSizeByX 2 gives a scale of 1.
		tempScale.x = maxSizeByX * progress;
		fill.transform.localScale = tempScale;

		Vector3 tempPos = fill.transform.localPosition;
		tempPos.x = maxPosByX * progress;
		fill.transform.localPosition = tempPos;
	}

}
