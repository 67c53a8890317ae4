/*
 * Drives one stage pin on the stage map and, for the selected stage, the race. Selecting a pin
 * makes it the static current controller, loads its stage data from InGameTSVManager and opens the
 * stage menu. OnStartGame then hands finish and time-gate distances to the missions and distance
 * bars, which must first have registered through the static Register methods. UpdateStageFromTSV
 * must run before OnStartGame, since it sets the stage time. During the race, OnDistanceTravelled
 * spawns and recycles gates, adds time bonuses and ends the game.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class StageController : MonoBehaviour {
	public static int s_currentStageID;
	
	[SerializeField] private int _StageID = 0;

	[SerializeField] private TextMesh _StageText;
	[SerializeField] private TextMesh _StageTextShadow;
	[SerializeField] private StarsController _StarsController;

	public GameObject freeBike;
	

	public static StageMissions s_MissionsController;
	public static StageDistance s_DistanceController;
	public static StageDistanceMultiplayer s_DistanceMultiplayerController;
	public static StageMenu s_StageMenu;

	public static StageController _CurentStageController;

	
	private StageMission _OvertakeMission;
	private StageMission _OneWheelMission;
	private StageMission _WrongWayMission;

	private float _FinishDistance;
	private float[] _TimeGateBonuses;
	private float[] _TimeGatesDistances;
	private float _StageTime;

	private int timeGateIndex = 1;
	private int timeGateToSpawnIndex = 1;
	private bool finishGateSpawned;

	/// <summary>
	/// Seconds since this pin was last selected: Update adds frame time and SelectStage zeroes it,
	/// so two selections within 0.5 s count as a quick repeat click.
	/// </summary>
	private float openStageLastClickTime;

	private Transform spritesheet_69;

	// Readonly Properties

	public int StageID
	{
		get { return _StageID; }
	}

	public StageController ()
	{
	}

	void Awake ()
	{
		// Stage 0 with -1 stars is set to 0 stars, so the Stars >= 0 check in SelectStage enables
		// its play button.
		if (_StarsController && _StageID == 0 && _StarsController.GetStars (_StageID) == -1) {
			_StarsController.SetStars (0, 0);
		}
	}

	void Update ()
	{
		openStageLastClickTime += Time.deltaTime;
	}

	void OnEnable ()
	{
		if (_StageText) {
			// Pins number stages from 1, so _StageID 4 reads "5"; the shadow copies the same text.
			_StageText.text = (_StageID + 1).ToString ("N0");
			_StageTextShadow.text = _StageText.text;
			_StarsController.ShowStars (_StageID, _StarsController.GetStars (_StageID));
			CheckFreeBike ();
		}
	}

	public void OnStartGame ()
	{
		GameController.instance.gameTime = _StageTime;
		// The finish distance is the stage's distance plus a per-car offset for this stage.
		_FinishDistance = InGameTSVManager.instance.StageFinishDistance (_StageID) + InGameTSVManager.instance.GetFinishOffset (PlayerCarControl.carID, _StageID);
		timeGateIndex = 0;
		timeGateToSpawnIndex = 0;
		_TimeGatesDistances = InGameTSVManager.instance.TimeGatesDistances (_StageID);
		_TimeGateBonuses = InGameTSVManager.instance.TimeGateBonus (_StageID);

		s_MissionsController.SetMissions ();
		s_MissionsController.Show ();

		s_DistanceController.SetMidPoints (_FinishDistance, _TimeGatesDistances);
		s_DistanceMultiplayerController.SetMidPoints (_FinishDistance, _TimeGatesDistances); 
		s_DistanceController.Show ();
	}

	public void OnOverTake ()
	{
		s_MissionsController.SetProgress (MissionType.OVERTAKE, GameController.instance.playerObj.overTaked);
	}

	public void OnCrash (bool isGoingSlow = true)
	{
		if (!Global.isStoryMode) {
			return;
		}
		GameController.instance.gameTime -= InGameTSVManager.instance.GetCarCrashTime (GarageController.selectedCarIndex);
	}

	public void OnDistanceTravelled (float distance)
	{
		// The finish gate is spawned once, when the player gets within 500 of the finish.
		// Finishing is only checked in the else branch, so the call that spawns the gate does not
		// also finish. For example, with the finish at 3000 the gate appears at 2500, and
		// FinishGame runs at 3000 or more.
		if (!finishGateSpawned && distance + 500f >= _FinishDistance) {
			SpawnGate (_FinishDistance, GameController.instance.TimeGate, true);
			finishGateSpawned = true;
		} else if (distance >= _FinishDistance) {
			GameController.instance.FinishGame ();
		}
		// At most one time gate spawns per call, once it is less than 500 ahead. Distances must be
		// ascending, since only the next index is checked.
		if (timeGateToSpawnIndex < _TimeGatesDistances.Length && distance + 500f > _TimeGatesDistances [timeGateToSpawnIndex]) {
			SpawnGate (_TimeGatesDistances [timeGateToSpawnIndex], GameController.instance.TimeGate, false);
			timeGateToSpawnIndex++;
		}
		// Passing a gate returns the oldest in-use gate to the pool, so gates must be reached in
		// spawn order. It then adds that gate's bonus seconds to the clock, shown truncated to an
		// int.
		if (timeGateIndex < _TimeGatesDistances.Length && distance >= _TimeGatesDistances [timeGateIndex]) {
			GameController.instance.timeGatesPool.Enqueue (GameController.instance.timeGatesPoolInUse.Dequeue ());
			GameController.instance.gameTime += _TimeGateBonuses [timeGateIndex];
			GameInterface.instance.ShowFloatingTextTimer (((int)_TimeGateBonuses [timeGateIndex]).ToString ());
			timeGateIndex++;
		}
		s_DistanceController.SetProgress (distance / _FinishDistance);
		// One-wheel progress is the stored one-wheel distance plus, while still on one wheel, the
		// current stretch converted from world x to meters by Global.meter.
		s_MissionsController.SetProgress (MissionType.ONE_WHEEL, OneWheelDrivingButton.s_DistanceTravelled + (!OneWheelDrivingButton.IsOnOneWheel ? 0f : (GameController.instance.playerObj.transform.position.x - OneWheelDrivingButton.s_LastPosition) / Global.meter));
		s_MissionsController.SetProgress (MissionType.WRONG_WAY, GameController.instance.wrongWayDistance);
	}

	public static void RegisterDistanceController (StageDistance controller)
	{
		s_DistanceController = controller;
	}

	public static void RegisterDistanceMultiplayerController (StageDistanceMultiplayer controller)
	{
		s_DistanceMultiplayerController = controller;
	}

	public static void RegisterMissionsController (StageMissions controller)
	{
		s_MissionsController = controller;
	}

	public static void RegisterStageMenuController (StageMenu controller)
	{
		s_StageMenu = controller;
	}
	
	public void UpdateStageFromTSV() {
		s_currentStageID = _StageID;
		Global.playModeType = InGameTSVManager.instance.StagePlayMode(_StageID);
		Global.sceneType = InGameTSVManager.instance.StageSceneType(_StageID);
		// The start time is the stage's base time scaled by the selected car's extra-time
		// modifier, looked up with the car's extraTime level minus one.
		_StageTime = InGameTSVManager.instance.StageInitTime(_StageID) * InGameTSVManager.instance.GetExtraTimeMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime - 1) ;
		_OvertakeMission = InGameTSVManager.instance.MissionOvertake (s_currentStageID);
		_OneWheelMission = InGameTSVManager.instance.MissionOneWheel (s_currentStageID);
		_WrongWayMission = InGameTSVManager.instance.MissionWrongWay (s_currentStageID);
	}

	private void CheckFreeBike ()
	{
		// With the switch off, freeBike keeps its state. Otherwise it shows if any free bike
		// belongs to this stage and its PlayerPrefs flag is still 0, and is hidden when entries
		// exist but none matches.
		if (KIllSwitch.freeBike) {
			for (int i = 0; i < FreeBikeData.GetFreeBikesAmount (); i++) {
				if (StageID == FreeBikeData.GetStageId (i) && PlayerPrefs.GetInt ("FreeBike" + FreeBikeData.GetStageId (i), 0) == 0) {
                	freeBike.SetActive (true);
                	break;
                } else {
                	freeBike.SetActive (false);
            	}
			}
		}
	}
	
	// Public API
	public void OpenStage ()
	{
		UpdateStageFromTSV ();
		s_StageMenu.SetInfo (_StageTime);
		s_StageMenu.Show ();
		if ((Multiplayer.online != null) && Multiplayer.local.AvatarIsReady() && MultiplayerStage.Instance != null) {
			MultiplayerStage.Instance.RefreshLocalAvatar ();
		}
		// Once the menu tutorial has progressed, story mode starts a player search. The other mode
		// instead presses the multiplayer button when the stage is available and the selected tier
		// equals stage index + 1. Every other case hides the multiplayer stage.
		if (Multiplayer.isStoryMode && PlayerPrefs.GetInt ("MenuTutorialProgress", 0) > 0) {
			Multiplayer.SearchPlayer ();
		} else if (!Multiplayer.isStoryMode && StageMenu.stageAvailable () && MultiplayerStage.SelectedTier == s_currentStageID + 1 && PlayerPrefs.GetInt ("MenuTutorialProgress", 0) > 0) {
			ButtonMultiplayer.Instance.OnTouchUp ();
		} else {
			MultiplayerStage.Instance.Hide ();
		}
	}

	public void PinSelected (bool selected = true)
	{
		_StarsController.PinSelected (selected);
		
		if (selected) {
			iTween.ScaleTo (gameObject, new Vector3 (1.2f, 1.2f, 1f), 0.2f);
		} else {
			iTween.ScaleTo (gameObject, new Vector3 (0.85f, 0.85f, 0.85f), 0.2f);
		}
	}
	
	public void SelectStage ()
	{
		SelectStage (true);
	}

	public void SelectStage (bool PlayerClick = true)
	{
		s_StageMenu.playButton.SetActive (Stars >= 0);

		if (_CurentStageController) {
			_CurentStageController.PinSelected (false);
		}
		_CurentStageController = this;
		OpenStage ();

		MultiplayerStoreModeUI.RefreshUIAction ();

		// A second player click within 0.5 s on a playable stage starts it directly, but only when
		// tutorial progress is 2, which is also the value assumed when the key is missing.
		if (PlayerClick && Stars >= 0 && PlayerPrefs.GetInt ("MenuTutorialProgress", 2) == 2 && openStageLastClickTime < 0.5F) {
			s_StageMenu.PlayStage ();
		}
		openStageLastClickTime = 0;
	}

	public static StageController CreateNextStageFromCurrent ()
	{
		// Builds a bare component with no serialized references, so it carries only data from
		// UpdateStageFromTSV. A current controller must already exist; the new one then replaces
		// it.
		GameObject go = new GameObject ("tempStageController");
		StageController sc = go.AddComponent<StageController> ();
		sc._StageID = _CurentStageController.StageID + 1;
		_CurentStageController = sc;
		sc.UpdateStageFromTSV ();
		return sc;
	}
	
	public void SetStageID (int id)
	{
		_StageID = id;
	}
	
	//Private members
	private void SpawnGate (float distance, GameObject gatePrefab, bool finish)
	{
		Vector3 startPoint = new Vector3 (GameController.instance.StartPlayerCarPosition, 0f, 0f);
		Vector3 pos = startPoint + Vector3.right * distance * Global.meter;
		GameObject gate;
		if (GameController.instance.timeGatesPool.Count == 0) {
			gate = Instantiate (gatePrefab, pos, Quaternion.identity);
			GameController.instance.timeGatesPoolInUse.Enqueue (gate);
		} else {
			gate = GameController.instance.timeGatesPool.Dequeue ();
			gate.transform.position = pos;
			GameController.instance.timeGatesPoolInUse.Enqueue (gate);
		}
		// Pooled gates may still carry the finish rotation, so time gates reset it to zero. The
		// finish gate is turned 180° and its Plane child is enabled.
		if (finish) {
			gate.transform.eulerAngles = new Vector3 (0f, 180f, 0f);
			gate.transform.Find ("Plane").gameObject.SetActive (true);
		} else {
			gate.transform.eulerAngles = new Vector3 (0f, 0f, 0f);
		}
	}

	public static StageController Current {
		get { return _CurentStageController; }
	}

	public StageMissions Missions {
		get { return s_MissionsController; }
	}

	public int Stars {
		get { return _StarsController.GetStars (_StageID); }
	}

	public StageMission Overtake {
		get {
			return _OvertakeMission;
		}
	}

	public StageMission OneWheel {
		get {
			return _OneWheelMission;
		}
	}

	public StageMission WrongWay {
		get {
			return _WrongWayMission;
		}
	}

	public StageMission[] AvailableMissions {
		get {
			List<StageMission> available = new List<StageMission> ();
			if (_OvertakeMission.IsAvailable) {
				available.Add (_OvertakeMission);
			}
			if (_OneWheelMission.IsAvailable) {
				available.Add (_OneWheelMission);
			}
			if (_WrongWayMission.IsAvailable) {
				available.Add (_WrongWayMission);
			}
			return available.ToArray ();
		}
	}
}
