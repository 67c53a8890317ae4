/*
 * Displays one streak-reward tile. `Init` hides all four reward panels, then shows the one
 * matching the reward kind and marks the tile checked when claimed. `Claim` lights the shine at
 * once and plays the claim animation after a delay.
 */
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;


public class DailyMaxRewardController : MonoBehaviour {
	
	
	public GameObject soft;
	public GameObject hard;
	public GameObject softAndHard;
	public GameObject bike;
	public GameObject[] checks;
	public GameObject shine;
	public SpriteRenderer bikeSprite;
	public TextMesh softAmount;
	public TextMesh hardAmount;
	public TextMesh softAndHard_Soft;
	public TextMesh softAndHard_Hard;
	public TextMesh day_number;

	public Animator claim;

	public DailyMaxReward dailyMaxReward ;
	private DailyMaxRewardEnum dailyMaxRewardEnum;



	public void Init(DailyMaxReward _dailyMaxReward, bool claimed, bool saved){
	
		dailyMaxReward = _dailyMaxReward;
		shine.SetActive(false);


		// The id is 0-based, so the label shows id + 1.
		day_number.text = string.Format(LocalizationManager.GetText("dailyRewards_day"),(dailyMaxReward.id + 1).ToString());

		soft.SetActive(false);
		hard.SetActive(false);
		bike.SetActive(false);
		softAndHard.SetActive(false);


		if (saved)
		{
			// A saved tile uses the kind stored under "DailyMaxReward" plus the id, defaulting to
			// 0 cast to the enum, instead of recomputing it.
			dailyMaxRewardEnum = (DailyMaxRewardEnum)PlayerPrefs.GetInt(("DailyMaxReward" + dailyMaxReward.id),0);
		}
		else
		{
			dailyMaxRewardEnum = dailyMaxReward.GetDailyMaxRewardEnum();
		}

		if (claimed){
			// Disabling the animator keeps a claimed tile from replaying its claim animation.
			claim.enabled = false;
			for (int i = 0; i < checks.Length; i++) {
				checks [i].SetActive (true);
			}
		}

		switch (dailyMaxRewardEnum) {
			case DailyMaxRewardEnum.Soft:
				soft.SetActive(true);
				softAmount.text = dailyMaxReward.soft.ToString();
				break;
			case DailyMaxRewardEnum.Hard:
				hard.SetActive(true);
				hardAmount.text = dailyMaxReward.hard.ToString();
				break;
			case DailyMaxRewardEnum.SoftAndHard:
				softAndHard.SetActive(true);
				softAndHard_Soft.text = dailyMaxReward.soft.ToString();
				softAndHard_Hard.text = dailyMaxReward.hard.ToString();
				break;
			case DailyMaxRewardEnum.Bike:
				bike.SetActive(true);
				bikeSprite.sprite = CarsData.instance.cars[dailyMaxReward.bikeId].carSprite;
				break;
		}
	}

	public void Claim(float delay = 0f){

		// `Invoke` finds `RunAnimClaim` by its string name, so renaming that method breaks the
		// delayed call.
		Invoke("RunAnimClaim",delay);

		shine.SetActive(true);
	}

	void RunAnimClaim(){
		claim.Play("Claim");
	}
}
