/*
 * Replays a recorded opponent race on the distance bar and shows the gap between the two riders.
 * SimulateRace takes the opponent's race time, end time and crash seconds. The Race coroutine then
 * advances the inherited progress bar one fixed step at a time, pausing at each crash. Every
 * physics step, ScaleProgressbar measures the gap between the rider markers and writes it to
 * Multiplayer.Distance and the label. The bar turns green when that value is positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StageDistanceMultiplayer : StageDistance
{
	[SerializeField] private GameObject bar;
	[SerializeField] private GameObject DeathLine;
	[SerializeField] private Transform moto1;
	[SerializeField] private Transform moto2;
	[SerializeField] public StageDistance local;
	[SerializeField] private GameObject DistanceProgresbar;
	[SerializeField] private TextMesh nameTextMesh;
	[SerializeField] private TextMesh distance;
	[SerializeField] private SpriteRenderer ProgressColor;
	StageDistanceMultiplayerLine MultiplayerLine;
	TextMesh timeText;

	float raceTime;
	int endRace;
	List<int> crash;
	private float crashTime = 3.26f;
	public float percentageOneframe;
	public float percentage;
	
	void Awake()
	{
		// Registers in story mode, or in daily races when the daily switch is on; it always starts
		// hidden.
		if (Global.isStoryMode || (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)) {
			StageController.RegisterDistanceMultiplayerController (this);
		}
		HideMultiplayer();
	}


	void FixedUpdate()
	{
		if (Multiplayer.online == null && !Global.isStoryMode && !KIllSwitch.dailyUpdate) {
			return;
		}

		if (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate) {
			return;
		}

		// Skips the step only when all four positions are NaN.
		if (float.IsNaN (moto1.position.x) && float.IsNaN (moto2.position.x) && float.IsNaN (distance.transform.position.y) && float.IsNaN (distance.transform.position.z)) {
			return;
		}

		ScaleProgressbar ();

		distance.transform.position = new Vector3 (Vector3.Lerp (moto1.position, moto2.position, 0.5f).x, distance.transform.position.y, distance.transform.position.z);

		if (Multiplayer.Distance > 0) {
			ProgressColor.color = Color.green;
		} else {
			ProgressColor.color = Color.red;
		}
	}


	public void HideMultiplayer()
	{
		moto2.gameObject.SetActive(false);
		avatar.gameObject.SetActive(false);
		nameTextMesh.gameObject.SetActive(false);
		distance.gameObject.SetActive(false);
		bar.SetActive(false);
	}

	public void ShowMultiplayer()
	{
		if (Multiplayer.online == null) {
			return;
		}
		moto2.gameObject.SetActive(true);
		avatar.gameObject.SetActive(true);
		nameTextMesh.gameObject.SetActive(true);
		distance.gameObject.SetActive(true);
		bar.SetActive(true);
		avatar.sprite = Multiplayer.online.getAvatar();
		nameTextMesh.text = Multiplayer.online.getName();
		distance.text = "0 m";
	}

	public void SimulateRace(MultiplayerUser player)
	{
		if (Multiplayer.online == null && !Global.isStoryMode && !KIllSwitch.dailyUpdate) {
			return;
		}

		if (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate) {
			return;
		}

		DistanceProgresbar.SetActive(true);
		// The race time is truncated to whole seconds, and crash time is subtracted so progress
		// only advances while not crashed. For example, 60.7 with two crashes gives 60 - 6.52 =
		// 53.48, and a 0.02 fixed step then adds about 0.00037 per step.
		float crashedTime = player.crash == null ? 0f : player.crash.Length * crashTime;
		raceTime = (int)player.raceTime.Value - crashedTime;
		endRace = player.endRace.Value;
		crash = player.crash == null ? new List<int>() : player.crash.ToList<int>();
		percentageOneframe = Time.fixedDeltaTime/raceTime;
		StartCoroutine("Race");
	}

	public bool CrashTime(int time)
	{
		if (crash.Count == 0) {
			return false;
		}
		// Each matching second is removed so it fires once; a second listed twice can fire twice,
		// because t stays in that second after the crash wait.
		if (crash.IndexOf(time) == -1) {
			return false;
		}
        crash.Remove(time);
		return true;
	}

    void OnEnable ()
    {
		if (Multiplayer.online == null) {
			return;
		}
		avatar.sprite = Multiplayer.online.getAvatar();
		nameTextMesh.text = Multiplayer.online.getName();
		distance.text = "0 m";
    }

    void OnDisable ()
    {
    }

	public void RegisterMultiplayerLine (StageDistanceMultiplayerLine line)
	{
		MultiplayerLine = line;
	}

	public void UnregisterMultiplayerLine ()
	{
		MultiplayerLine = null;
	}

	
	IEnumerator Race()
	{
		float t = 0;
		percentage = 0f;

		while (t <= raceTime) {

			if (percentage >= 1) {
				break;
			}

			// While paused or in the tutorial the loop only yields, so t and progress stand still.
			if (Multiplayer.pause || Multiplayer.tutorialOn) {
				yield return null;
			}
			else {
				// An endRace of 0 disables this check; otherwise reaching it shows the death line
				// and stops the opponent.
				if (t >= endRace && endRace != 0) {
					DeathLine.SetActive(true);
					StageDistanceMultiplayerLine.Instance.Death();
					Multiplayer.online.stop = true;
					DeathLine.SetActive(true);
					distance.gameObject.SetActive(false);
					moto2.GetComponent<SpriteRenderer>().color = Color.white;
					break;
				}

				t += Time.fixedDeltaTime;
				if(CrashTime((int)t)) {

					Crash();
					StageDistanceMultiplayerLine.Instance.Crash();
					Multiplayer.online.stop = true;
					yield return new WaitForSeconds(crashTime);

				}
				else
				{
					percentage += percentageOneframe;
					SetProgress(percentage);	
					Multiplayer.online.stop = false;
				}

				ScaleProgressbar();

				yield return new WaitForFixedUpdate();
			}

		}
		
		// Progress is forced to 1 once the loop ends, whether by time, death or a full bar.
		percentage = 1f;
	}
	void ScaleProgressbar ()
	{
		if (StageDistanceMultiplayerLine.Instance != null && Multiplayer.online != null && Multiplayer.online.isMultiplayerReady()) {
			if (float.IsNaN(moto2.parent.transform.position.x) && float.IsNaN(moto1.transform.position.x)) {
				return;
			}

			// The gap between the opponent's parent and the local rider is divided by a fixed
			// width to get a fraction; for example, a gap of 45.26 gives about 0.1.
			float percentageDistance = (moto2.parent.transform.position.x - moto1.transform.position.x)/(452.5999f);
			DistanceProgresbar.transform.localScale = new Vector3 (percentageDistance, DistanceProgresbar.transform.localScale.y, DistanceProgresbar.transform.localScale.z);

			if(StageDistanceMultiplayerLine.Instance != null) {
				// The distance is that fraction of the line's maxDistance, negated. A fraction of
				// 0.1 with maxDistance 1000 gives -100, shown as "-100m" and colored red.
				Multiplayer.Distance = (percentageDistance * StageDistanceMultiplayerLine.Instance.maxDistance) * -1f;
				distance.text = Multiplayer.Distance.ToString("0") + "m";
			}
		}
	}
}
