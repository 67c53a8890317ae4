/*
 * Builds and scrolls the horizontal strip of daily reward cards. Show destroys any earlier cards
 * and creates one prefab per reward from DailyQuestsManager. It places each card from a fractional
 * scroll position, currentIndex, plus a margin gap around centerIndex. Dragging, FocusOn and the
 * margin coroutine all change currentIndex or margin and then call UpdatePosition, which
 * recomputes the local x of every card. After a win, the current day's card is completed and the
 * next one unlocked after a delay. Hide slides the cards and the extra objects to the x of
 * hidePosition.
 */
using UnityEngine;
using System.Collections;
using System;

public class DailyRewardsController : MonoBehaviour {
	/// <summary>
	/// Spacing between card centres, and also the number of drag pixels that scroll by one card.
	/// </summary>
	static int distanceBetweenGO = 180;

	DailyQuestSummaryController dailyQuestSummaryController;

	public GameObject dailyRewardPrefab;
	public GameObject[] dailyRewardGameObjects;
	public TextMesh timeToEnd;
	public TextMesh progressText;
	public ProgressBarController progressBar;

	public GameObject hidePosition;

	public GameObject[] objectsToHide;

	public float hideAnimTime = 1.3f;

	/// <summary>
	/// Fractional index of the card that sits at offsetx; a card's x is its margin term + offsetx +
	/// (i - currentIndex) * 180.
	/// </summary>
	float currentIndex;

	int indexToAnim;

	/// <summary>
	/// Cards left of this index get -margin and cards right of it get +margin, which opens a gap
	/// around it.
	/// </summary>
	int centerIndex;

	int offsetx;

	float colSizeX;

	public float margin = 10;

	/// <summary>
	/// Kept so that starting a new margin animation can stop the one already running.
	/// </summary>
	Coroutine marginCoroutine;

	void Update()
	{
		UpdateTime ();
	}

	void UpdateTime()
	{
		int month = DateTime.Now.Month;
		int year = DateTime.Now.Year;
		int day = DateTime.Now.Day;

		// Counts down to the next local midnight, e.g. 21:15:30 shows 02:44:30.
		DateTime date = new DateTime(year, month, day, 0, 0, 0);
		DateTime newDate = date.Add(new TimeSpan(24, 0, 0));

		TimeSpan timeToNextDay = newDate - DateTime.Now;
		
		timeToEnd.text = string.Format("{0:00}:{1:00}:{2:00}", timeToNextDay.Hours, timeToNextDay.Minutes, timeToNextDay.Seconds);
	}

	void UpdateProgressBar(bool win)
	{
		int completedRace = DailyQuestsManager.GetDailyRacersInDay ();
		int wonRace = DailyQuestsManager.GetDailyRacersWinInDay ();
		// A win adds one to the stored win count; the race count is used as read.
		if (win) {
			wonRace++;
		}

		progressText.text = wonRace.ToString() + "/" + completedRace.ToString();
		// 1f forces float division, e.g. 3 wins of 5 races gives 0.6.
		progressBar.SetProgress (1f * wonRace / completedRace);
	}


	public void Show(bool win)
	{
		BoxCollider col = GetComponent<BoxCollider> ();
		// The authored collider width is cached on the first call, so later calls scale from it
		// instead of compounding.
		if (colSizeX == 0) {
			colSizeX = col.size.x;
		}
		// Width scales by UIScalerX.UIRange against 1.333, e.g. a UIRange of 1.777 widens the
		// collider by about 1.33.
		col.size = new Vector3 (colSizeX * UIScalerX.UIRange / 1.333f, col.size.y, col.size.z);

		gameObject.SetActive (true);

		UpdateProgressBar (win);

		DailyReward[] rewards = DailyQuestsManager.GetDailyRewards ();
		
		// Cards from a previous Show are destroyed before the array is replaced.
		for (int i = 0; i < dailyRewardGameObjects.Length; i++) {
			DestroyObject(dailyRewardGameObjects[i]);
		}
		
		dailyRewardGameObjects = new GameObject[rewards.Length];

		// The day index is today's win count, so card i is complete when i < wins and locked when
		// i > wins.
		int currentDay = DailyQuestsManager.GetDailyRacersWinInDay ();


		currentIndex = currentDay;
		centerIndex = currentDay;

		offsetx = 14;

		// The starting scroll is clamped to at least 1 (2 when Device.UIRange is above 1.9) and
		// then to at most Length - 2, which wins for short strips; e.g. 7 cards on day 0 start at
		// 1.
		if (currentIndex < 1) {
			currentIndex = 1;
		}

		if ( Device.UIRange > 1.9f)
		{
			if (currentIndex < 2) {
				currentIndex = 2;
			}
		}

		if (currentIndex > dailyRewardGameObjects.Length - 2) {
			currentIndex = dailyRewardGameObjects.Length - 2;
		}

		for (int i = 0; i < rewards.Length; i++) {

			float currentMargin = 0;
			if(i < centerIndex)
			{
				currentMargin = -margin;
			}
			if(i > centerIndex)
			{
				currentMargin = margin;
			}
			
			// E.g. card 3 with currentIndex 2, centerIndex 2 and margin 10: 10 + 14 + 180 = 204.
			Vector3 pos = new Vector3 (currentMargin + offsetx + distanceBetweenGO * (i - currentIndex), 15, 0);
			
			dailyRewardGameObjects[i] = Instantiate (dailyRewardPrefab, Vector3.zero , Quaternion.identity);
			dailyRewardGameObjects[i].transform.parent = transform;
			dailyRewardGameObjects[i].transform.localPosition = pos;
			
			DailyRewardController dailyRewardController = dailyRewardGameObjects[i].GetComponent<DailyRewardController>();
			
			// The card at currentDay is neither locked nor complete.
			dailyRewardController.Init (i, rewards[i],this, i > currentDay, i < currentDay);
		}
		
		
		if (win) {
			indexToAnim = currentDay + 1;

			// This assumes today's win count is below the number of rewards.
			dailyRewardGameObjects[currentDay].GetComponent<DailyRewardController> ().Complete();

			if (indexToAnim < dailyRewardGameObjects.Length) {

				// Auto-scroll needs the next card in 2..Length-2, while the longer unlock delay
				// needs it below Length-2, so at Length-2 the strip scrolls but the delay is 1.3
				// s.
				if(indexToAnim >= 2 && indexToAnim <= dailyRewardGameObjects.Length - 2)
				{
					Invoke ("FocusOnNext", 1.2f);
				}

				dailyRewardGameObjects[indexToAnim].GetComponent<DailyRewardController> ().DelayUnlock(indexToAnim >= 2 && indexToAnim < dailyRewardGameObjects.Length - 2);
			}

		}
	}
	
	/// <summary>
	/// Slides each card and each extra object to the world x of hidePosition over hideAnimTime with
	/// iTween, keeping y and z.
	/// </summary>
	public void Hide()
	{
		for (int i = 0; i < dailyRewardGameObjects.Length; i++) {
			Vector3 newPos = dailyRewardGameObjects[i].transform.position;
			newPos.x = hidePosition.transform.position.x;

			iTween.MoveTo(dailyRewardGameObjects[i], newPos, hideAnimTime);

		}

		for(int i = 0; i < objectsToHide.Length; i++)
		{
			Vector3 newPos = objectsToHide [i].transform.position;
			newPos.x = hidePosition.transform.position.x;
			
			iTween.MoveTo(objectsToHide[i], newPos, hideAnimTime);
		}
	}

	void FocusOnNext()
	{
		FocusOn (indexToAnim);
	}


	public void FocusOn(int index)
	{
		StopCoroutine (MoveTo (index));
		StartCoroutine (MoveTo (index));
	}


	/// <summary>
	/// Moves currentIndex 0.05 per frame toward index until it is within 0.06, then snaps to it;
	/// e.g. going from 2 to 3 takes about 19 frames.
	/// </summary>
	IEnumerator MoveTo(int index)
	{

		while (currentIndex - index > 0.06f) {
			
			currentIndex -= 0.05f;
			UpdatePosition ();
			
			yield return null;
		}
		
		while (currentIndex - index < -0.06f) {
			
			currentIndex += 0.05f;
			UpdatePosition ();
			
			yield return null;
		}
		
		currentIndex = index;
		UpdatePosition ();
	}

	/// <summary>
	/// Uses the same layout formula as Show, so a spacing change must be made in both places.
	/// </summary>
	void UpdatePosition(){
		
		for (int i = 0; i < dailyRewardGameObjects.Length; i++) {
			float currentMargin = 0;
			if(i < centerIndex)
			{
				currentMargin = -margin;
			}
			if(i > centerIndex)
			{
				currentMargin = margin;
			}
			dailyRewardGameObjects[i].transform.localPosition = new Vector3 (currentMargin + offsetx + (i - currentIndex) * distanceBetweenGO,15,0);
		}
	}
	#region TOUCH

	Vector3 oldMouseposition;

	public void OnMouseDown(){
		// Stops a snap still in progress by name, which works because OnMouseUp starts it by name.
		StopCoroutine ("SetAtNearest");
		
		
		oldMouseposition = Input.mousePosition;
	}
	
	public void OnMouseDrag()
	{
		// Dragging left raises currentIndex, e.g. a 90 px drag to the left adds 0.5.
		currentIndex += (oldMouseposition.x - Input.mousePosition.x) / distanceBetweenGO ;
		
		
		currentIndex = Mathf.Clamp (currentIndex, 1, dailyRewardGameObjects.Length - 2);
		
		oldMouseposition = Input.mousePosition;
		
		
		UpdatePosition ();
	}
	
	public void OnMouseUp(){
		StartCoroutine ("SetAtNearest");
	}
	
	/// <summary>
	/// Eases toward the nearest whole index with the same step and tolerance as MoveTo, then
	/// rounds.
	/// </summary>
	public IEnumerator SetAtNearest(){
		
		// The target is clamped to 0..Length-1 before rounding, so it is always an existing card.
		while (currentIndex - Mathf.RoundToInt (Mathf.Clamp (currentIndex, 0, dailyRewardGameObjects.Length - 1)) > 0.06f) {
			
			currentIndex -= 0.05f;
			UpdatePosition ();
			
			yield return null;
		}
		
		while (currentIndex - Mathf.RoundToInt (Mathf.Clamp (currentIndex, 0, dailyRewardGameObjects.Length - 1)) < -0.06f) {
			
			currentIndex += 0.05f;
			UpdatePosition ();
			
			yield return null;
		}
		
		currentIndex = Mathf.RoundToInt (currentIndex);
		UpdatePosition ();
		
	}

	#endregion

	/// <summary>
	/// Makes index the gap centre at once, then animates margin to targetMargin over time seconds,
	/// cancelling any margin animation already running.
	/// </summary>
	public void MoveRewardByMargins(int index, float targetMargin, float time)
	{
		centerIndex = index;

		if (marginCoroutine != null) {
			StopCoroutine (marginCoroutine);
		}
		marginCoroutine = StartCoroutine (ChangeMarginC (time, targetMargin));
	}

	void ChangeMargin(float value)
	{
		margin = value;
		UpdatePosition ();
	}


	IEnumerator ChangeMarginC(float time, float value)
	{
		float currentTime = 0;
		float prevMargin = margin;
		while (time > currentTime) {
			currentTime += Time.deltaTime;
			// Linear blend from the starting margin, e.g. 0 to 10 over 1.5 s gives 5 at 0.75 s;
			// the last step can pass time, so margin is then set exactly.
			margin = prevMargin + (currentTime / time) * (value - prevMargin);
			UpdatePosition();
			yield return null;
		}
		margin = value;
		yield return null;
	}
}
