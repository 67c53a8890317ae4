/*
 * Drives one card in the daily rewards strip. Init picks the soft or hard art from the reward,
 * then applies the locked or completed look. Mouse input on the card is handed to the owning
 * DailyRewardsController, so dragging any card scrolls the whole strip. Complete and DelayUnlock
 * play this card's animation and ask the controller to open or close a gap around the card's
 * index.
 */
using UnityEngine;

public class DailyRewardController : MonoBehaviour {
	DailyRewardsController controller;

	public TextMesh rewardAmount;

	public GameObject softSmall;
	public GameObject softBig;
	public GameObject hardSmall;
	public GameObject hardBig;
	public GameObject lockIcon;
	public GameObject checkIcon;
	public GameObject checkShine;

	public GameObject amount;

	public Animation animationDailyReward;

	public AnimationClip  UnlockClip;
	public AnimationClip  comp;

	public SpriteRenderer[] spritesToGrayscaleBlend;

	public TextMesh[] textToGrayscaleBlend;


	/// <summary>
	/// Position of this card in the strip, sent back to the controller as the centre of the margin
	/// gap.
	/// </summary>
	int index;

	float time;

	public void Init(int _index, DailyReward reward, DailyRewardsController _controller, bool isLock, bool isComplete)
	{
		index = _index;
		dailyReward = reward;

		// Soft takes priority whenever it is positive; a reward with zero soft shows the hard
		// amount, even if that is also zero.
		if (reward.soft > 0) {
			SetViewForSoft (reward.soft);
		} else {
			SetViewForHard(reward.hard);
		}

		lockIcon.SetActive (isLock);
		checkIcon.SetActive(isComplete);

		controller = _controller;

		checkShine.SetActive (false);

		// The caller passes mutually exclusive flags, so at most one of the two grey states is
		// applied.
		if (isLock) {
			Locked ();	
		}

		if (isComplete) {
			Completed ();	
		}
			
	}

	void SetViewForSoft(int amount)
	{
		rewardAmount.text = amount.ToString();
		softSmall.SetActive (true);
		softBig.SetActive (true);
		hardSmall.SetActive (false);
		hardBig.SetActive (false);
	}

	void SetViewForHard(int amount)
	{
		rewardAmount.text = amount.ToString();
		softSmall.SetActive (false);
		softBig.SetActive (false);
		hardSmall.SetActive (true);
		hardBig.SetActive (true);
	}
		
	DailyReward dailyReward;

	void OnMouseDown()
	{

		controller.OnMouseDown ();
		time = Time.time;
	} 
	void OnMouseDrag()
	{	
		
		controller.OnMouseDrag ();
	} 
	void OnMouseUp()
	{
	
		controller.OnMouseUp ();
	} 

	public void DelayUnlock(bool withMove = false)
	{
		// The longer 1.8 s delay is used when the strip also scrolls toward this card; FocusOnNext
		// fires at 1.2 s, so the unlock waits for that scroll to start first.
		if (withMove) {
			Invoke ("UnlockAnim", 1.8f);
		} else {
			Invoke("UnlockAnim", 1.3f);
		}
	}

	void UnlockAnim()
	{
		// A margin of 10 pushes the other cards away from this one over 1.5 s while the unlock
		// clip plays.
		controller.MoveRewardByMargins (index, 10, 1.5f);
		animationDailyReward.clip = UnlockClip;
		animationDailyReward.Play ();
		
	}

	public void Complete()
	{
		// A margin of 0 closes the gap around this card over 1.7 s, alongside the check shine and
		// the completion clip.
		controller.MoveRewardByMargins (index, 0, 1.7f);
		checkShine.SetActive (true);
		animationDailyReward.clip = comp;
		animationDailyReward.Play ();
	}


	void Completed()
	{
		// Every sprite is dimmed to the same fixed grey; the text array is left as it is.
		for(int i = 0; i < spritesToGrayscaleBlend.Length; i++)
		{
			spritesToGrayscaleBlend[i].color = new Color (0.58f, 0.58f, 0.58f,1);
		}

		checkIcon.SetActive (true);
		transform.localScale = new Vector3 (0.8f, 0.8f, 1);
		amount.SetActive (true);
	}

	void Locked()
	{
		for(int i = 0; i < spritesToGrayscaleBlend.Length; i++)
		{
			spritesToGrayscaleBlend[i].color = new Color (0.58f, 0.58f, 0.58f,1);
		}
		lockIcon.SetActive (true);
		transform.localScale = new Vector3 (0.8f, 0.8f, 1);
		// Unlike a completed card, a locked one hides its amount.
		amount.SetActive (false);
	}



}
