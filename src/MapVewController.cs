/*
 * Controls a horizontally scrolling map ScrollRect. On enable it jumps to the current stage's pin
 * and sets the vertical position from a curve. After each drag it eases the vertical position back
 * onto the curve, and ClampVerticalPos limits vertical movement by horizontal band.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems; // Required when using Event data.
using System.Collections.Generic;

public class MapVewController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	private UnityEngine.UI.ScrollRect _targetScroll = null;

	[SerializeField]
	private AnimationCurve _verticalPosition = null;

	[SerializeField]
	private RectTransform _pinsStartPos = null;

	[SerializeField]
	private RectTransform _pinsEndPos = null;

	[SerializeField]
	private List<StageController> _pinsToIgnoreAndSetTo0 = null;

	[SerializeField]
	private List<StageController> _pinsToIgnoreAndSetTo1 = null;

	[SerializeField]
	private float _resetingSpeed = 1f;

	float resetingTime;
	/// <summary>
	/// Starts true so the easing also runs right after enabling.
	/// </summary>
	bool resetingVerticalPos = true;

	public float horizontalStart { get { return _pinsStartPos.position.x; } }
	public float horizontalEnd { get { return _pinsEndPos.position.x; } }

	public void ClampVerticalPos(Vector2 pos)
	{
		float h = _targetScroll.horizontalNormalizedPosition;
		float v = _targetScroll.verticalNormalizedPosition;

		// Five bands: h below 0.2 gives 0–0.7, below 0.4 gives 0–0.8, below 0.6 gives 0–0.9, below
		// 0.9 gives 0.1–1, otherwise 0.3–1. For example, h 0.5 and v 0.95 becomes 0.9.
		if (h < 0.2f)
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(v, 0.0f, 0.7f);
		else if(h < 0.4f)
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(v, 0.0f, 0.8f);
		else if (h < 0.6f)
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(v, 0.0f, 0.9f);
		else if (h < 0.9f)
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(v, 0.1f, 1f);
		else
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(v, 0.3f, 1f);
	}

	public void OnBeginDrag(PointerEventData pointerData)
	{
		// Dragging suspends easing, and ending a drag restarts it from zero.
		resetingVerticalPos = false;
	}

	public void OnEndDrag(PointerEventData pointerData)
	{
		resetingVerticalPos = true;
		resetingTime = 0;
	}

	void OnEnable()
	{
		StartCoroutine(ScrollToSelectedPin());
	}

	IEnumerator ScrollToSelectedPin()
	{
		float horizontalTarget = horizontalStart;

		StageController[] stages = UnityEngine.Object.FindObjectsOfType<StageController>();
		
		// The first stage in the returned array that matches an ignore list or the current stage
		// id decides the target and ends the search.
		foreach (var s in stages)
		{
			if (_pinsToIgnoreAndSetTo0.Contains(s))
			{
				horizontalTarget = horizontalStart;
				break;
			}

			if (_pinsToIgnoreAndSetTo1.Contains(s))
			{
				horizontalTarget = horizontalEnd - 1;
				break;
			}

			if (s.StageID == StageController.s_currentStageID)
			{
				horizontalTarget = s.transform.position.x;
				break;
			}
		}

		float fromStartToEnd = Mathf.Abs(horizontalEnd - horizontalStart);
		float fromStartToTarget = Mathf.Abs(horizontalTarget - horizontalStart);

		// For example, start 0, end 1000 and target 250 give 0.25.
		float normalizedTargetToEnd = fromStartToTarget / fromStartToEnd;

		_targetScroll.horizontalNormalizedPosition = normalizedTargetToEnd;
		_targetScroll.verticalNormalizedPosition = _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition);

		yield return new WaitForSeconds(0.1f);
	}

	void Update()
	{

		if (resetingVerticalPos)
		{
			resetingTime += Time.deltaTime * _resetingSpeed;

			// Lerps from the current value each frame with a growing factor; once resetingTime
			// reaches 1 the value sits on the curve. With speed 1 this takes about a second.
			_targetScroll.verticalNormalizedPosition =
				Mathf.Lerp(_targetScroll.verticalNormalizedPosition, _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition), resetingTime);

			if (resetingTime > 1)
			{
				resetingVerticalPos = false;
			}

		}
	}
}
