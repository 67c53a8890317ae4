/*
 * Lays out the streak-reward tiles in a seven-column grid and animates them in. `Show` creates one
 * tile per reward, starts each at the spawn x, and tweens it to its grid slot. `Update` stretches
 * and centres the background each frame over tiles 0, 6 and 7, so it follows them while they move.
 */
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;

public class DailyMaxRewardsController : MonoBehaviour {

	public GameObject CenterXPos;
	public GameObject maxRewarsdPrefab;
	public GameObject[] maxRewarGameObjects;
	public GameObject posToSpawn;
	public GameObject bg;
	public float bgxm;
	public float bgym;

	private float distanceBetweenGO = 106f;

	// Update is called once per frame
	void Update () {
		if (maxRewarGameObjects.Length > 0)
		{
			Vector3 bgScale = new Vector3(0,0,0);
			// Tile 6 ends the first row and tile 7 starts the second, so this needs at least eight
			// tiles. The 103 and 133 pad by one tile size plus the tweak values.
			bgScale.x = maxRewarGameObjects [6].transform.position.x - maxRewarGameObjects [0].transform.position.x +103 +bgxm;
			bgScale.y = maxRewarGameObjects [0].transform.position.y - maxRewarGameObjects [7].transform.position.y +133 + bgym;
			
			Vector3 bgPos = bg.transform.position;
			bgPos.x = maxRewarGameObjects [0].transform.position.x + (maxRewarGameObjects [6].transform.position.x - maxRewarGameObjects [0].transform.position.x)/2;
			bgPos.y = maxRewarGameObjects [7].transform.position.y + (maxRewarGameObjects [0].transform.position.y - maxRewarGameObjects [7].transform.position.y)/2;
			
			bg.transform.position = bgPos;
			bg.transform.localScale = bgScale;
		}
	}

	public void Show(int dailyRewardInRow){
		this.gameObject.SetActive(true);
		DailyMaxReward[] maxRewards = DailyQuestsManager.GetMaxDailyRewards();

		maxRewarGameObjects = new GameObject[maxRewards.Length];

		// Spacing scales 106 units by the UI range over 1.333.
		float distance = distanceBetweenGO * UIScalerX.UIRange / 1.333f;
		// Starting three spacings left of centre centres the seven columns.
		float initX = CenterXPos.transform.localPosition.x - (3 * distance);
		for (int i = 0; i < maxRewards.Length; i++) {

			// Column is i mod 7 and row is i / 7; i = 9 lands in column 2, row 1, at y = 100 − 138
			// = −38.
			Vector3 posTo = new Vector3(initX + (distance * (i % 7)),100 - (138 * (i / 7)),0);
			Vector3 posInit = posTo;
			posInit.x = posToSpawn.transform.localPosition.x;

			maxRewarGameObjects[i] = Instantiate(maxRewarsdPrefab, Vector3.zero, Quaternion.identity);

			maxRewarGameObjects[i].transform.parent = this.transform;
			maxRewarGameObjects[i].transform.localPosition = posInit;
			// Tiles before the streak count are claimed. Tiles up to and including it use their
			// saved kind.
			maxRewarGameObjects[i].GetComponent<DailyMaxRewardController>().Init(maxRewards[i], i < dailyRewardInRow , i <= dailyRewardInRow);
			if (i == dailyRewardInRow) {
				// The tile for today plays its claim after 2 seconds, roughly when the 1.8-second
				// move ends.
				maxRewarGameObjects [i].GetComponent<DailyMaxRewardController> ().Claim (2);
			}

			iTween.MoveTo(maxRewarGameObjects[i],transform.position + posTo,1.8f);
		}
	}
}
