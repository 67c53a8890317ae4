/*
 * Drives the stage detail panel: it slides in and out along local x and keeps a garage camera
 * viewport fitted to two corner markers while it moves. StageController receives the panel in
 * Awake and later asks it to Show, Hide or SetInfo for the selected stage. Showing fills icons,
 * map, time and mission lines from the Global play mode, scene type and InGameTSVManager tables.
 * The mode selector buttons switch between story and cash play, and they either start a
 * multiplayer match or toggle the Multiplayer search. The hidden flag makes repeated Show or Hide
 * calls no-ops.
 */
using MIVEFEN.Ads;
using UnityEngine;

/// <summary>
/// The panel's x position at Awake is its on-screen position, and 350 units to the right is its
/// off-screen position.
/// </summary>
public class StageMenu : MonoBehaviour {
	[SerializeField]
	SpriteRenderer _ModeIcon;
	[SerializeField]
	Sprite[] _ModesIcons;
	[SerializeField]
	SpriteRenderer _MapImage;
	[SerializeField]
	Sprite[] _MapImages;
	[SerializeField]
	TextMesh _StageTime;
	[SerializeField]
	TextMesh _NearMisses;
	[SerializeField]
	TextMesh _OneWheel;
	[SerializeField]
	TextMesh _WrongWay;
	[SerializeField]
	TextMesh _RecommndedPower;
	[SerializeField]
	GameObject _StoryModeSelector;
	[SerializeField]
	GameObject _CashModeSelector;
	[SerializeField]
	GameObject _UpgradeButton;
	[SerializeField]
	GameObject _Collider;
	[SerializeField]
	Color _AvailableMissionColor;
	[SerializeField]
	Color _UnavailableMissionColor;

	[SerializeField]
	private Camera _GarageCamera;

	[SerializeField]
	private Vector2 minTest;

	[SerializeField]
	private Vector2 maxTest;

	[SerializeField]
	private Vector2 center;

	[SerializeField]
	private Transform _minCornerCamera;

	[SerializeField]
	private Transform _maxCornerCamera;

	[SerializeField]
	private GameObject _spawnedCar;

	[SerializeField]
	private StageMenuBottom _stageBottom;

	[SerializeField]
	MultiplayerStoreModeUI StoreModeUI;

	public GameObject playButton;
	float _InitPos;
	Vector3 _InitPosBox;
	bool hidden = true;

	/// <summary>
	/// The panel registers first so StageController can reach it. It then parks off-screen with the
	/// camera rect synced, so the first Show has something to slide in.
	/// </summary>
	void Awake()
	{
		StageController.RegisterStageMenuController(this);
		_InitPos = transform.localPosition.x;
		HideImmediate();
		this.SlideCamera();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// The sprite arrays are indexed by casting the enums, so each array needs an entry for every
	/// playModeType and sceneType value. The stage time comes from the TSV table for the current
	/// stage ID and is shown with no decimals.
	/// </summary>
	public void UpdateInfo()
	{
		_stageBottom.UpdateReward();
		_ModeIcon.sprite = _ModesIcons[(int) Global.playModeType];
		_MapImage.sprite = _MapImages[(int) Global.sceneType];
		_StageTime.text = InGameTSVManager.instance.StageInitTime(StageController.s_currentStageID).ToString("F0");
	}


    
	/// <summary>
	/// The refresh and pin highlight run on every call. The slide-in and car activation run only
	/// when the panel was hidden, so a second Show while visible does not restart the tween.
	/// </summary>
	public void Show()
	{
        StoreModeUI.Refresh();
		UpdateInfo();
		StageController.Current.PinSelected();
		if (hidden)
		{
			_stageBottom.Show(true);
			gameObject.SetActive(true);
			Slide(_InitPos);


			_spawnedCar.SetActive(true);
			hidden = false;
		}
	}

	/// <summary>
	/// The selectors reset to story mode on every call, and new Rect() collapses the garage
	/// viewport to zero size. The slide-out uses duration 0, so it jumps instantly instead of
	/// tweening.
	/// </summary>
	public void Hide()
	{
        _CashModeSelector.SetActive(false);
        _StoryModeSelector.SetActive(true);

		_GarageCamera.rect = new Rect();

		if (!hidden)
		{
			_stageBottom.Show(false, true);
			Slide(_InitPos + 350, 0);
			StageController.Current.PinSelected(false);
			hidden = true;
		}
	}

	public void LoginButton()
	{
		GetComponent<MultiplayerStage>().LoginButton();


	}

	/// <summary>
	/// The position is set directly and any running tween is stopped, so a half-finished slide-in
	/// cannot pull the panel back on-screen. Unlike Hide, this leaves the pin highlight and mode
	/// selectors untouched.
	/// </summary>
	public void HideImmediate()
	{
		Vector3 pos = transform.localPosition;
		pos.x = _InitPos + 350;
		transform.localPosition = pos;
		SlideCamera();
		iTween.Stop(gameObject);

		_stageBottom.Show(false, true);
		hidden = true;
	}

	/// <summary>
	/// Each mission line is drawn in the unavailable colour when its condition is zero or less, and
	/// then shows "-".
	/// </summary>
	public void SetInfo(float stageTime)
	{
		_StageTime.text = stageTime.ToString("F0");
		_NearMisses.text = string.Format("{0}: {1}", StageController.Current.Overtake.MissionName, StageController.Current.Overtake.ConditionString);
		_NearMisses.color = StageController.Current.Overtake.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
		_OneWheel.text = string.Format("{0}: {1}", StageController.Current.OneWheel.MissionName, StageController.Current.OneWheel.ConditionString);
		_OneWheel.color = StageController.Current.OneWheel.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
		_WrongWay.text = string.Format("{0}: {1}", StageController.Current.WrongWay.MissionName, StageController.Current.WrongWay.ConditionString);
		_WrongWay.color = StageController.Current.WrongWay.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
		
		int gearRequired = InGameTSVManager.instance.StageGearRecommended(StageController.s_currentStageID);
		_RecommndedPower.text = gearRequired.ToString("N0");
		// The upgrade button appears only when the recommended power exceeds the selected car's
		// power and the stage star count is not negative. For example, a recommended 1200 against
		// a car power of 1000 shows the button.
		_UpgradeButton.SetActive(gearRequired > InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex,GarageController.CurrentCarInfo.speed) && StageController.Current.Stars >= 0);
	}

	/// <summary>
	/// A duration of 0 teleports the panel. Any other duration tweens in local space, and iTween
	/// calls SlideCamera by name on every update, so renaming that method would stop the camera
	/// from following.
	/// </summary>
	void Slide(float targetPos, float duration = 1)
	{
		iTween.Stop(gameObject);
		Vector3 pos = transform.localPosition;
		if (duration == 0)
			transform.localPosition = new Vector3(targetPos, pos.y, pos.z);
		else
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(targetPos, pos.y, pos.z), "islocal", true, "time", duration, "onupdate", "SlideCamera"));
	}

	/// <summary>
	/// Both corner markers are projected into main-camera viewport space, and their y values are
	/// swapped. For example, min (0.1, 0.8) and max (0.6, 0.2) give a rect from (0.1, 0.2) to (0.6,
	/// 0.8).
	/// </summary>
	private void SlideCamera()
	{
		Rect targetRect = this._GarageCamera.rect;
		Vector3 min = Camera.main.WorldToViewportPoint(this._minCornerCamera.position);
		Vector3 max = Camera.main.WorldToViewportPoint(this._maxCornerCamera.position);
		float temp = min.y;

		min = new Vector3(min.x, max.y);
		max = new Vector3(max.x, temp);

		targetRect.min = min;
		targetRect.max = max;

		this._GarageCamera.rect = targetRect;
	}

    /// <summary>
    /// The online reference is cleared in both branches. If cash mode is already active, the stage
    /// is unlocked and the selected tier is the current stage ID plus one, the call acts as a press
    /// of the multiplayer button. Otherwise it switches the UI to cash mode and stops the player
    /// search.
    /// </summary>
    public void SelectCashMode()
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.online = null;
        if (!Multiplayer.isStoryMode && stageAvailable() && MultiplayerStage.SelectedTier == (StageController.s_currentStageID + 1))
        {
            ButtonMultiplayer.Instance.OnTouchUp();
        }
        else
        {
            _StoryModeSelector.SetActive(false);
            _CashModeSelector.SetActive(true);
            Global.isStoryMode = false;
            Multiplayer.isStoryMode = false;
            Multiplayer.StopSearchPlayer();

            MultiplayerStage.Instance.Hide();
        }
    }

    /// <summary>
    /// This mirrors SelectCashMode, but a direct start also needs multiplayer enabled and an
    /// existing online session. A player search starts only once the menu tutorial progress is
    /// above zero; before that the multiplayer panel is hidden.
    /// </summary>
    private void SelectStoryMode()
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        if (MultiplayerStage.EnableMultiplayer && Multiplayer.isStoryMode && stageAvailable() &&
            MultiplayerStage.SelectedTier == (StageController.s_currentStageID + 1) && Multiplayer.online != null)
        {
            ButtonMultiplayer.Instance.OnTouchUp();
        }
        else
        {
            _CashModeSelector.SetActive(false);
            _StoryModeSelector.SetActive(true);
            Global.isStoryMode = true;
            if (PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            {
                Multiplayer.isStoryMode = true;
                Multiplayer.SearchPlayer();
            } 
            else
            {
                MultiplayerStage.Instance.Hide();
            }
        }
    }

    /// <summary>
    /// A stage counts as available once a "stage" key exists for it, because StarsController writes
    /// 0 or more there on unlock and reads -1 when it is absent.
    /// </summary>
    static public bool stageAvailable()
    {
        return PlayerPrefs.GetInt("stage" + StageController.s_currentStageID, -1) != -1;
    }

    void BackToUpgrade()
	{
		this.Hide();
		MenuController.instance.BackStageSelect();
	}

	/// <summary>
	/// The game starts before the panel hides, and the hide is immediate, so no slide tween is left
	/// running into the gameplay.
	/// </summary>
	public void PlayStage()
	{
		PlayerPrefs.SetInt("PrivacyPolicy", 1);
		MenuController.instance.StartGame();
		HideImmediate();
		StageController.Current.PinSelected(false);
	}
}
