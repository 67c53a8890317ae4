/*
 * Runs the in-race HUD. Each LateUpdate it turns on-screen button presses into the player car's
 * throttle and brake flags, slides the over-100, opposite-direction and one-wheel bonus panels in
 * and out, and refreshes the stat, money and time labels. EnablingInterface lays out the control
 * buttons and their colliders from the stored acceleration and steering preferences. Pausing hides
 * the controls, and resuming runs a countdown through StartCounting and ToggleCounting before
 * EndPause restores play. Restart and MainMenu name the target scene in Global.sceneToLoad and
 * load the loader scene asynchronously. The shared state is the static instance, the showed flags,
 * the visibleStats queue and the counting flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VacuumShaders.CurvedWorld;

public class GameInterface : MonoBehaviour {
    /// <summary>
    /// The first three values are the queued side panels; combo is moved by fixed offsets instead
    /// of the absolute minX/maxX/minY/maxY targets.
    /// </summary>
    enum BonusType { over100, opposite, oneWheel, combo }
    enum MoveType { left, right, up, down }

    /// <summary>
    /// Set in Awake, so the most recently awakened HUD is the one other code reaches.
    /// </summary>
    public static GameInterface instance;

    /// <summary>
    /// Invoked from Update on Escape when non-null; LateUpdate also calls Back on the same key
    /// press, so both run.
    /// </summary>
    public Action backAction;

    public WhiteScreen whiteScreen;


    public MissionControllerGUI missionControllerGUI;
    public DailyQuestSummaryController dailyQuestSummaryController;


    /// <summary>
    /// Switched to green when game time is above 10 s and to red otherwise, on every LateUpdate.
    /// </summary>
    [SerializeField] private SpritesTimer redGreenChanger;


    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject swipe;

    public GameObject pauseWindow;
    public GameObject pauseButton;
    public GameObject statistics;
    public GameObject optionWindow;
    public GameObject resultWindow;

    public GameObject resultBonusWindow;

    public GameObject paneControllsSelect;
    public GameObject pointsObject;
    public GameObject moneyObject;
    public GameObject over100Object;
    public GameObject oppositeObject;
    public GameObject oneWheelObject;
    public GameObject distanceObject;
    public GameObject pointsFloatingText;
    public GameObject cashFloatingText;
    public GameObject timeFloatingText;
    public GameObject combo;
    public GameObject brokenGlass;

    public GameObject buttonPauseRestart;
    public GameObject buttonPauseMenu;

    public GameObject loadingWindow;
    public GameObject over100Popup;
    public GameObject useBrakeHint;
    public GameObject blend;
    public GameObject languagePopup;
    /// <summary>
    /// Shown one at a time for 0.5 s each during the resume countdown; StartCounting activates
    /// index 0, so the array needs at least one element.
    /// </summary>
    public GameObject[] countingObjects;
    public GameObject heartBits;
    public GameObject heartBreaks;

    public GameBoolButton throttleButton;
    public GameBoolButton brakeButton;
    public GameBoolButton hornButton;
    public GameBoolButton bigBrakeButton;

    public TextMesh timeText;
    public TextMesh comboText;
    public TextMesh countText;
    public TextMesh restartText;
    public Renderer comboFlash;
    /// <summary>
    /// Indexes in use: 0 over-100 time, 1 score, 2 one-wheel distance, 4 opposite-direction time, 5
    /// money, 6 remaining lives.
    /// </summary>
    public TextMesh[] statTexts = new TextMesh[6];
    public StageDistanceMultiplayer statisticsMultiplayer;
    public TutorialController tutorialController;
    /// <summary>
    /// Copied into the player's maxCarRot when the options window is closed on resume.
    /// </summary>
    public float CarRotationValue = 5f;
    public ReviveWindow reviveWindow;

    public ShowResultsOrVideo _ShowResultsOrVideo;

    /// <summary>
    /// Slide targets for the side panels, derived in Start from oppositeObject: hidden at minX,
    /// visible at maxX = minX + 242, top row at maxY, lower row at minY = maxY - 83.
    /// </summary>
    private float minX, maxX, minY, maxY;
    /// <summary>
    /// over100Object's starting position; every side panel is snapped here before it slides in.
    /// </summary>
    private Vector3 startPosition;

    /// <summary>
    /// Collider centers and sizes as set in the scene, captured in Start so EnablingInterface can
    /// restore them when steering mode is not 0.
    /// </summary>
    Vector3 colliderThrottlePos;
    Vector3 colliderThrottleSize;
    Vector3 colliderBrakePos;
    Vector3 colliderBrakeSize;
    Vector3 colliderBigBrakeSize;

    /// <summary>
    /// True while the resume countdown runs; Back will not open the pause window while it is set.
    /// </summary>
    [NonSerialized] public bool counting;
    int currentCountIndex;
    /// <summary>
    /// Control modes read when the pause opens, compared on resume to decide whether the tutorial
    /// restarts.
    /// </summary>
    int currentAccelerationMode;
    int currentSteeringMode;

    /// <summary>
    /// Called once, after the last countdown object has been shown.
    /// </summary>
    Action _OnStopCounting;
    public bool isInterfaceReady;

    public TextMesh DebugText;

    /// <summary>
    /// Visibility flags indexed 0 over-100, 1 opposite, 2 one-wheel, 3 combo.
    /// </summary>
    bool[] showed = new bool[4];
    /// <summary>
    /// The three queueable panel types; its length is the cap on visible panels used by
    /// ShowEnqueue.
    /// </summary>
    BonusType[] allStats = new BonusType[3];
    /// <summary>
    /// Panels on screen, oldest at the head; the head sits in the lower row and the newest in the
    /// top row.
    /// </summary>
    Queue<BonusType> visibleStats = new Queue<BonusType>();

    void Awake() {
        instance = this;

        for (int i = 0; i < showed.Length; i++) {
            showed[i] = false;
        }

        allStats[0] = BonusType.over100;
        allStats[1] = BonusType.opposite;
        allStats[2] = BonusType.oneWheel;
    }

    void Start() {
        // Read before EnableInterface below resizes and moves these colliders, so the scene values
        // are kept for later restores.
        colliderThrottlePos = throttleButton.GetComponent<BoxCollider>().center;
        colliderThrottleSize = throttleButton.GetComponent<BoxCollider>().size;

        colliderBrakePos = brakeButton.GetComponent<BoxCollider>().center;
        colliderBrakeSize = brakeButton.GetComponent<BoxCollider>().size;

        colliderBigBrakeSize = bigBrakeButton.GetComponent<BoxCollider>().size;

        // Captured before any MoveBonus tween has moved the panel.
        startPosition = over100Object.transform.position;

        // Restart does nothing in a daily race, so its label is greyed out there.
        if (Global.playModeType == Global.PlayModeType.daily_race)
            restartText.color = new Color(163f / 255f, 154f / 255f, 139f / 255f);

        // Points show only outside daily race, free mode and story mode; money shows only in daily
        // race.
        pointsObject.SetActive(Global.playModeType != Global.PlayModeType.daily_race &&
                               Global.playModeType != Global.PlayModeType.free_mode &&
                               !Global.isStoryMode);

        moneyObject.SetActive(Global.playModeType == Global.PlayModeType.daily_race);

        over100Object.SetActive(Global.playModeType != Global.PlayModeType.daily_race &&
                                Global.playModeType != Global.PlayModeType.free_mode);
        oppositeObject.SetActive(Global.playModeType != Global.PlayModeType.daily_race &&
                                 Global.playModeType != Global.PlayModeType.free_mode);

        combo.SetActive(Global.playModeType != Global.PlayModeType.daily_race &&
                        Global.playModeType != Global.PlayModeType.free_mode);

        // EnablingInterface sets the flag back to true once layout is done.
        isInterfaceReady = false;
        EnableInterface();

        // Example: opposite panel at (100, 50) gives minX 100, maxX 342, maxY 50, minY -33.
        minX = oppositeObject.transform.position.x;
        maxX = minX + 242;
        maxY = oppositeObject.transform.position.y;
        minY = maxY - 83;
        ReviveWindow.CanRevive = true;

        // One decimal, truncated, and negative time clamped to 0: 12.37 shows as "12.3 s".
        timeText.text = ChangeFloat(Mathf.Max(0, GameController.instance.gameTime), 1) + " s";
    }

    void Update() {
        // Escape also reaches Back through LateUpdate in the same frame.
        if (Input.GetKeyDown(KeyCode.Escape)) {

            if (backAction != null)
                backAction();

        }
    }

    public void StartTutorial() {
        if (tutorialController != null) {
            tutorialController.gameObject.SetActive(true);
            tutorialController.StartTutorial();
        }
    }

    public void ShowOver100Popup() {
        // Shown only once ever, because the "tutorialPopup" pref is set to 1 afterwards, and never
        // while the tutorial is running. It freezes the game with timeScale 0 and the pause flag;
        // CloseTutorialPopup resumes it through the countdown.
        if (PlayerPrefs.GetInt("tutorialPopup", 0) == 0 && !TutorialController.tutorialOn) {
            over100Popup.SetActive(true);

            Time.timeScale = 0;
            EngineSoundController.instance.StopEngine();
            GameController.instance.isPaused = true;
            GameController.instance.playerObj.PlayAnimation(false);
            OilWellAnimatorController.PlayAnimations(false);

            PlayerPrefs.SetInt("tutorialPopup", 1);
        }
    }

    /// <summary>
    /// The new panel goes to the tail, is snapped to startPosition and slides right into the top
    /// row. Example: over-100 shows alone in the top row; opposite arrives and over-100 (the head)
    /// moves down; one-wheel arrives, the count reaches 3, over-100 slides out left and opposite
    /// moves down. An evicted panel keeps its showed flag, so LateUpdate does not enqueue it again
    /// while its condition holds.
    /// </summary>
    void ShowEnqueue(BonusType stat) {
        visibleStats.Enqueue(stat);

        ResetBonusPosition(stat);

        MoveBonus(stat, MoveType.right);

        if (visibleStats.Count >= allStats.Length) {
            HideDequeue();

            MoveBonus(visibleStats.Peek(), MoveType.down);
        } else if (visibleStats.Count == 2) {
            MoveBonus(visibleStats.Peek(), MoveType.down);
        }
    }

    /// <summary>
    /// Removes the head panel and slides it back to minX; its showed flag is cleared only when
    /// setHidden is true.
    /// </summary>
    void HideDequeue(bool setHidden = false) {
        BonusType type = visibleStats.Dequeue();
        MoveBonus(type, MoveType.left);
        if (setHidden)
            SetHidden(type);
    }

    /// <summary>
    /// Any type other than opposite and over-100, combo included, reads index 2.
    /// </summary>
    bool StatShowed(BonusType stat) {
        if (stat == BonusType.opposite) {
            return showed[1];
        }
        if (stat == BonusType.over100) {
            return showed[0];
        }
        return showed[2];
    }

    /// <summary>
    /// hidden = true clears the flag; combo has no branch here.
    /// </summary>
    void SetHidden(BonusType stat, bool hidden = true) {
        if (stat == BonusType.opposite) {
            showed[1] = !hidden;
        } else if (stat == BonusType.over100) {
            showed[0] = !hidden;
        } else if (stat == BonusType.oneWheel) {
            showed[2] = !hidden;
        }
    }

    /// <summary>
    /// Types no longer in the queue, such as an evicted panel, are ignored. When two are visible
    /// and the leaving panel is the tail, the queue is rotated so it becomes the head and is
    /// removed, leaving curr. If the third type is still flagged from an earlier eviction, its flag
    /// is cleared so LateUpdate re-enqueues it into the top row next frame and curr stays low.
    /// Otherwise curr moves up. In the other cases the head is simply removed.
    /// </summary>
    void HideBonus(BonusType stat) {
        if (!visibleStats.Contains(stat))
            return;
        BonusType curr = visibleStats.Peek();
        if (visibleStats.Count == 2 && curr != stat) {
            visibleStats.Enqueue(visibleStats.Dequeue());
            HideDequeue();

            bool didMove = false;

            foreach (BonusType type in allStats) {
                if (type == curr || type == stat)
                    continue;

                if (StatShowed(type)) {
                    didMove = true;
                    SetHidden(type);
                }
            }

            if (!didMove)
                MoveBonus(curr, MoveType.up);

        } else {
            HideDequeue();
        }
    }

    public void Back() {
        // While the menu tutorial runs, Escape only sets the multiplayer pause flag.
        if (Global.menuTutorialRunning) {
            Multiplayer.pause = true;
            return;
        }

        // An open over-100 popup is closed through the countdown; otherwise Pause toggles, but
        // only when the game is still running, no countdown is active and no result or loading
        // window is open.
        if (over100Popup.activeSelf) {
            CloseTutorialPopup();

        } else if (!GameController.instance.gameOver && !counting && !resultWindow.activeSelf &&
                   !resultBonusWindow.activeSelf && !loadingWindow.activeSelf)
            Pause();
        // Set on every path that gets past the tutorial check, including when nothing else
        // happened.
        Multiplayer.pause = true;
    }

    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape))
            Back();

        // Any brake press wins over throttle, so holding both gives brakes only.
        if (throttleButton.isPressed && (!brakeButton.isPressed && !bigBrakeButton.isPressed)) {
            GameController.instance.playerObj.isThrottleOn = true;
        } else {
            GameController.instance.playerObj.isThrottleOn = false;
        }

        if (brakeButton.isPressed || bigBrakeButton.isPressed)
            GameController.instance.playerObj.isBrakesOn = true;
        else
            GameController.instance.playerObj.isBrakesOn = false;

        // Shown once the timer exceeds 0.2 s and hidden only when it is back at 0 or below; a
        // value such as 0.1 changes nothing, which keeps a panel from flickering around the
        // threshold.
        if (!Global.isStoryMode) {
            BonusType stat = BonusType.over100;
            if (GameController.instance.over100TimeCurr > 0.2f) {
                if (!showed[0]) {
                    ShowEnqueue(stat);
                    showed[0] = true;
                }
            } else if (GameController.instance.over100TimeCurr <= 0f) {
                if (showed[0]) {
                    HideBonus(stat);
                    showed[0] = false;
                }
            }

            stat = BonusType.opposite;
            if (GameController.instance.oppositeDirectionTimeCurr > 0.2f) {
                if (!showed[1]) {
                    ShowEnqueue(stat);
                    showed[1] = true;
                }
            } else if (GameController.instance.oppositeDirectionTimeCurr <= 0f) {
                if (showed[1]) {
                    HideBonus(stat);
                    showed[1] = false;
                }
            }

            stat = BonusType.oneWheel;
            // One-wheel uses the flag directly, with no threshold.
            if (OneWheelDrivingButton.IsOnOneWheel) {
                if (!showed[2]) {
                    ShowEnqueue(stat);
                    showed[2] = true;
                }
            } else {
                if (showed[2]) {
                    HideBonus(stat);
                    showed[2] = false;
                }
            }
        }

        // These texts update only while the value is positive, so the last non-zero value stays on
        // screen after a reset. ChangeFloat with two decimals truncates: 3.456 becomes 3.45.
        if (!Global.isStoryMode) {
            if (GameController.instance.over100TimeCurr > 0)
                statTexts[0].text = ChangeFloat(GameController.instance.over100TimeCurr).ToString();

            statTexts[1].text = ((int)GameController.instance.score).ToString();

            if (OneWheelDrivingButton.s_DistanceTravelledOnce > 0)
                statTexts[2].text = ((int)OneWheelDrivingButton.s_DistanceTravelledOnce).ToString();

            if (GameController.instance.oppositeDirectionTimeCurr > 0)
                statTexts[4].text = ChangeFloat(GameController.instance.oppositeDirectionTimeCurr).ToString();
        }

        // Example: 5 overtakes at a daily reward of 10 gives 50; either double-money pref makes it
        // 100, and night city doubles again to 200.
        int money = GameController.instance.playerObj.overTaked * Global.dailyReward;

        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
            money *= 2;

        if (Global.sceneType == Global.SceneType.night_city)
            money *= 2;

        statTexts[5].text = money.ToString();

        // After game over the time label keeps its last value.
        if (!GameController.instance.gameOver)
            timeText.text = ChangeFloat(Mathf.Max(0, GameController.instance.gameTime), 1) + " s";

        if (GameController.instance.gameTime > 10)
            redGreenChanger.ChangeToGreen();
        else
            redGreenChanger.ChangeToRed();
    }

    public void DebugDifficulty(int distance, int total, float difficulty) {
        DebugText.text = String.Format("progress= {0}/{1}\ndifficulty= {2}", distance, total, difficulty);
    }

    /// <summary>
    /// On a loss the heart-break effect shows and the lives text is blanked for 1.5 s of scaled
    /// time before ReactivateHeartBits restores it; otherwise the refresh is immediate.
    /// </summary>
    public void UpdateLifes(bool substract) {
        if (substract) {
            heartBits.SetActive(false);
            heartBreaks.SetActive(true);
            statTexts[6].text = string.Empty;
            Invoke("ReactivateHeartBits", 1.5f);
        } else {
            ReactivateHeartBits();
        }
    }

    void ReactivateHeartBits() {
        // Unity also compares a destroyed object as null, so a delayed call after the HUD is torn
        // down returns here.
        if (heartBreaks == null)
            return;
        heartBreaks.SetActive(false);
        heartBits.SetActive(true);

        statTexts[6].text = PlayerCarControl.Life_amount.ToString();
    }

    /// <summary>
    /// Every type is sent to the same start point, over100Object's original position.
    /// </summary>
    void ResetBonusPosition(BonusType bonusType) {
        GameObject bonus = null;
        if (bonusType == BonusType.opposite) {
            bonus = oppositeObject;
        } else if (bonusType == BonusType.over100) {
            bonus = over100Object;
        } else if (bonusType == BonusType.combo) {
            bonus = combo;
        } else if (bonusType == BonusType.oneWheel) {
            bonus = oneWheelObject;
        }

        bonus.transform.position = startPosition;
    }

    void RepeatMoveBonus() { }

    /// <summary>
    /// Side panels move to absolute targets: left to minX, right to maxX, up to maxY, down to minY.
    /// Combo moves by ±242 or ±83 from where it is, so each left must be matched by a right, which
    /// SetComboCount ensures. Sliding right takes 0.35 s for over-100 and opposite and 1 s
    /// otherwise; iTween tweens the world position over that time.
    /// </summary>
    void MoveBonus(BonusType bonusType, MoveType moveType) {
        GameObject bonus = null;
        if (bonusType == BonusType.opposite) {
            bonus = oppositeObject;
        } else if (bonusType == BonusType.over100) {
            bonus = over100Object;
        } else if (bonusType == BonusType.combo) {
            bonus = combo;
        } else if (bonusType == BonusType.oneWheel) {
            bonus = oneWheelObject;
        }

        if (bonus != null) {
            float time = 1f;

            Vector3 v = bonus.transform.position;

            if (bonusType != BonusType.combo) {
                if (moveType == MoveType.left) {
                    v.x = minX;
                } else if (moveType == MoveType.right) {
                    v.x = maxX;

                    if (bonusType == BonusType.opposite || bonusType == BonusType.over100) {
                        time = 0.35f;
                    }
                } else if (moveType == MoveType.up) {
                    v.y = maxY;
                } else if (moveType == MoveType.down) {
                    v.y = minY;
                }

            } else {
                if (moveType == MoveType.left) {
                    v.x -= 242;
                } else if (moveType == MoveType.right) {
                    v.x += 242;
                } else if (moveType == MoveType.up) {
                    v.y += 83;
                } else if (moveType == MoveType.down) {
                    v.y -= 83;
                }
            }

            iTween.MoveTo(bonus, v, time);
        }
    }

    /// <summary>
    /// Truncates toward zero rather than rounding: 2.999 with count 2 gives 299 / 100 = 2.99, and
    /// -1.57 with count 1 gives -1.5.
    /// </summary>
    public static float ChangeFloat(float value, float count = 2) {
        int tmp = (int)(value * Mathf.Pow(10, count));

        return tmp / Mathf.Pow(10, count);
    }

    public void EnableInterface() {
        EnablingInterface();
    }

    /// <summary>
    /// acceleration 1 puts an on-screen throttle on screen; steering 1 uses arrows and steering 2
    /// uses swipe.
    /// </summary>
    void EnablingInterface() {
        int accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
        int steeringMode = PlayerPrefs.GetInt("steering", 0);

        throttleButton.gameObject.SetActive(accelerationMode == 1);

        // With steering 0 the throttle collider is set to half the touch-area width and shifted
        // left until its right edge meets rightBottom.x. Example: touch area -500..500 gives size
        // 500; if the right edge then lies at 600, the center moves left by 100.
        if (throttleButton.gameObject.activeSelf) {
            if (steeringMode == 0) {
                BoxCollider throttleCollider = throttleButton.GetComponent<BoxCollider>();

                float width = Mathf.Abs(MultiTouchManager.instance.leftTop.x -
                                        MultiTouchManager.instance.rightBottom.x);

                float size = width / 2;

                throttleCollider.size = new Vector3(size, throttleCollider.size.y, throttleCollider.size.z);

                float distance = Mathf.Abs(MultiTouchManager.instance.rightBottom.x -
                                           throttleCollider.bounds.max.x);

                throttleCollider.center = new Vector3(throttleCollider.center.x - distance,
                    throttleCollider.center.y, throttleCollider.center.z);
            } else {
                throttleButton.GetComponent<BoxCollider>().center = colliderThrottlePos;
                throttleButton.GetComponent<BoxCollider>().size = colliderThrottleSize;
            }
        }

        // Hidden only with arrow steering and no throttle, where the big brake does the job
        // instead.
        brakeButton.gameObject.SetActive(steeringMode != 1 || accelerationMode != 0);

        if (brakeButton.gameObject.activeSelf) {
            // Unity returns empty bounds for a disabled collider, so the collider is enabled while
            // bounds are read and its state is restored afterwards.
            bool enabled = brakeButton.GetComponent<BoxCollider>().enabled;
            brakeButton.GetComponent<BoxCollider>().enabled = true;

            if (steeringMode == 0) {
                // Steering 0 mirrors the throttle's x and fits the collider to the left half,
                // aligning its left edge with leftTop.x.
                brakeButton.transform.localPosition = new Vector3(-throttleButton.transform.localPosition.x,
                    brakeButton.transform.localPosition.y, brakeButton.transform.localPosition.z);
                brakeButton.transform.localScale = Vector3.one;

                BoxCollider brakeCollider = brakeButton.GetComponent<BoxCollider>();

                float width = Mathf.Abs(MultiTouchManager.instance.leftTop.x -
                                        MultiTouchManager.instance.rightBottom.x);

                float size = width / 2;

                brakeCollider.size = new Vector3(size, brakeCollider.size.y, brakeCollider.size.z);

                float distance = Mathf.Abs(MultiTouchManager.instance.leftTop.x - brakeCollider.bounds.min.x);

                brakeCollider.center = new Vector3(brakeCollider.center.x + distance,
                    brakeCollider.center.y, brakeCollider.center.z);
            } else {
                // Otherwise the scene collider is restored, the button is placed 30 units left of
                // the throttle collider's left edge and flipped horizontally.
                brakeButton.GetComponent<BoxCollider>().center = colliderBrakePos;
                brakeButton.GetComponent<BoxCollider>().size = colliderBrakeSize;
                float brakeX = throttleButton.GetComponent<BoxCollider>().bounds.min.x - 30 -
                               colliderBrakeSize.x / 2;
                brakeButton.transform.position = new Vector3(brakeX, brakeButton.transform.position.y,
                    brakeButton.transform.position.z);
                brakeButton.transform.localScale = new Vector3(-1, 1, 1);
            }

            brakeButton.GetComponent<BoxCollider>().enabled = enabled;
        }

        // The left arrow's collider is enabled briefly for the same bounds reason as the brake.
        leftArrow.SetActive(steeringMode == 1);
        bool enabledLeftArrow = leftArrow.GetComponent<BoxCollider>().enabled;
        leftArrow.GetComponent<BoxCollider>().enabled = true;
        rightArrow.SetActive(steeringMode == 1);

        // With a throttle the right arrow sits 30 units right of the left arrow; without one it
        // mirrors the left arrow across x = 0.
        if (accelerationMode == 1) {
            float rightArrowX = leftArrow.GetComponent<BoxCollider>().bounds.max.x + 30 +
                                rightArrow.GetComponent<BoxCollider>().bounds.size.x / 2;
            rightArrow.transform.position = new Vector3(rightArrowX, rightArrow.transform.position.y,
                rightArrow.transform.position.z);
        } else {
            rightArrow.transform.localPosition = new Vector3(-leftArrow.transform.localPosition.x,
                rightArrow.transform.localPosition.y, rightArrow.transform.localPosition.z);
        }

        leftArrow.GetComponent<BoxCollider>().enabled = enabledLeftArrow;

        // Shown only without a throttle. With steering 0 the scene size is restored and the button
        // is centered; with arrows its width spans the gap between them minus 20; otherwise it
        // covers the right half of the touch area.
        bigBrakeButton.gameObject.SetActive(accelerationMode == 0);

        if (bigBrakeButton.gameObject.activeSelf) {
            if (steeringMode == 0) {
                bigBrakeButton.GetComponent<BoxCollider>().size = colliderBigBrakeSize;
                bigBrakeButton.transform.localPosition = new Vector3(0, bigBrakeButton.transform.localPosition.y,
                    bigBrakeButton.transform.localPosition.z);
            } else if (steeringMode == 1) {
                BoxCollider bigBrakeCollider = bigBrakeButton.GetComponent<BoxCollider>();

                float width = Mathf.Abs(leftArrow.GetComponent<BoxCollider>().bounds.max.x -
                                        rightArrow.GetComponent<BoxCollider>().bounds.min.x) - 20;

                bigBrakeCollider.size = new Vector3(width, bigBrakeCollider.size.y, bigBrakeCollider.size.z);


                bigBrakeButton.transform.localPosition = new Vector3(0, bigBrakeButton.transform.localPosition.y,
                    bigBrakeButton.transform.localPosition.z);
            } else {
                BoxCollider bigBrakeCollider = bigBrakeButton.GetComponent<BoxCollider>();
                float width = Mathf.Abs(MultiTouchManager.instance.leftTop.x -
                                        MultiTouchManager.instance.rightBottom.x);
                float size = width / 2;

                bigBrakeCollider.size = new Vector3(size,
                    bigBrakeCollider.size.y, bigBrakeCollider.size.z);

                // Three quarters across: area -500..500 gives x = 250, so a 500-wide collider
                // covers 0..500.
                float x = MultiTouchManager.instance.leftTop.x +
                          Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x) *
                          0.75f;
                bigBrakeButton.transform.position = new Vector3(x,
                    bigBrakeButton.transform.position.y, bigBrakeButton.transform.position.z);
            }
        }

        swipe.SetActive(steeringMode == 2);

        hornButton.gameObject.SetActive(true);
        Vector3 hornPosition = hornButton.transform.localPosition;
        // The horn drops to the throttle's height only when both modes are 0; otherwise it sits at
        // y = 0.
        hornPosition.y = accelerationMode != 0 || steeringMode != 0 ? 0 : throttleButton.transform.localPosition.y;
        hornButton.transform.localPosition = hornPosition;


        pauseButton.SetActive(true);
        statistics.SetActive(true);
        // Multiplayer stats return only when the distance panel is active.
        if (distanceObject.activeSelf)
            statisticsMultiplayer.ShowMultiplayer();

        isInterfaceReady = true;
    }

    /// <summary>
    /// Hides every control, so input buttons stop reporting presses while windows or the countdown
    /// are up.
    /// </summary>
    public void DisableInterface() {
        throttleButton.gameObject.SetActive(false);
        brakeButton.gameObject.SetActive(false);
        bigBrakeButton.gameObject.SetActive(false);
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        swipe.SetActive(false);
        hornButton.gameObject.SetActive(false);
        pauseButton.SetActive(false);
        statistics.SetActive(false);
        statisticsMultiplayer.HideMultiplayer();

        if (tutorialController != null)
            tutorialController.gameObject.SetActive(false);

        isInterfaceReady = false;
    }

    public void Pause() {
        // The interstitial is requested on every call, on opening and on closing the pause alike,
        // before the game-over check.
        CytarenSdk.Instance.ShowInterstitial();
        if (GameController.instance.gameOver)
            return;

        if (!GameController.instance.isPaused) {
            if (tutorialController != null) {
                // Modes are saved only when a tutorial controller exists, the only case where they
                // are compared on resume.
                currentAccelerationMode = PlayerPrefs.GetInt("acceleration", 0);
                currentSteeringMode = PlayerPrefs.GetInt("steering", 0);
            }

            pauseWindow.SetActive(true);
            DisableInterface();

            EngineSoundController.instance.StopEngine();
            GameController.instance.isPaused = true;
            Multiplayer.pause = true;
            GameController.instance.playerObj.PlayAnimation(false);
            OilWellAnimatorController.PlayAnimations(false);

            SoundManager.instance.StopHornSound();
        } else // Closing Pause
        {
            pauseWindow.SetActive(false);

            // Resuming waits for the countdown; EndPause then clears the pause flags.
            StartCounting(EndPause);

            if (optionWindow.activeSelf) {
                optionWindow.SetActive(false);

                int accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
                int steeringMode = PlayerPrefs.GetInt("steering", 0);

                GameController.instance.playerObj.maxCarRot = CarRotationValue;

                if (tutorialController != null) {
                    // Changed controls restart the tutorial so it matches the new layout, except
                    // in a daily race.
                    if ((currentAccelerationMode != accelerationMode || currentSteeringMode != steeringMode)) {
                        if (Global.playModeType != Global.PlayModeType.daily_race) {
                            tutorialController.EndTutorial(false);
                            tutorialController.StartTutorial();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any pending tick is cancelled so the countdown restarts from the first object. timeScale is
    /// reset to 1 because Invoke runs on scaled time and would never fire after the popup froze
    /// time.
    /// </summary>
    public void StartCounting(Action onStopCounting) {
        CancelInvoke("ToggleCounting");
        DisableInterface();

        Time.timeScale = 1;
        counting = true;
        currentCountIndex = 0;
        countingObjects[currentCountIndex].SetActive(true);
        _OnStopCounting = onStopCounting;
        Invoke("ToggleCounting", 0.5f);
    }

    /// <summary>
    /// Example: four countdown objects call the callback 2 s after StartCounting, with the
    /// interface enabled just before it.
    /// </summary>
    void ToggleCounting() {
        countingObjects[currentCountIndex].SetActive(false);
        currentCountIndex++;

        if (currentCountIndex >= countingObjects.Length) {
            counting = false;
            EnableInterface();

            if (_OnStopCounting != null)
                _OnStopCounting();
        } else {
            countingObjects[currentCountIndex].SetActive(true);
            Invoke("ToggleCounting", 0.5f);
        }
    }

    void EndPause() {
        // Pause flags, animations and sounds are restored in this order after the countdown has
        // re-enabled the interface.
        GameController.instance.isPaused = false;
        Multiplayer.pause = false;
        GameController.instance.playerObj.PlayAnimation(true);
        OilWellAnimatorController.PlayAnimations(true);
        countText.gameObject.SetActive(false);
        counting = false;

        EnableInterface();

        EngineSoundController.instance.ResumeEngine();
        SoundManager.instance.PlayHornSound();

        if (TutorialController.tutorialOn && tutorialController != null)
            tutorialController.gameObject.SetActive(true);
    }

    /// <summary>
    /// Options open only from a visible pause window, which they replace.
    /// </summary>
    void OpenOptions() {
        if (pauseWindow.activeInHierarchy) {
            optionWindow.SetActive(true);
            pauseWindow.SetActive(false);
        }
    }

    public void Restart() {
        // Daily races cannot restart. Otherwise spawn and difficulty tables are rebuilt, one-wheel
        // timing and world bend are reset, windows are closed and the loading window shown.
        if (Global.playModeType == Global.PlayModeType.daily_race)
            return;
        Global.noAds = true;
        InGameTSVManager.instance.CreateSpawnCarsTable();
        InGameTSVManager.instance.CreateDifficultyData();
        OneWheelDrivingButton.ResetTimer();
        CurveWorldManager.Instance.ResetBend();

        Time.timeScale = 1;
        pauseWindow.SetActive(false);
        resultWindow.SetActive(false);
        resultBonusWindow.SetActive(false);
        brokenGlass.SetActive(false);

        loadingWindow.SetActive(true);
        timeText.gameObject.SetActive(false);

        GarageController.CheckFavouriteCar();
        Global.IncreaseRacesPlayed();
        ReviveWindow.CanRevive = true;

        // Each scene type names its gameplay scene in Global.sceneToLoad; the loader scene is what
        // gets loaded.
        if (Global.sceneType == Global.SceneType.suburbs) {
            Global.sceneToLoad = "Hawaii_Final";
            Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
        } else if (Global.sceneType == Global.SceneType.night_city) {
            Global.sceneToLoad = "Hawaii_night";
            Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
        } else if (Global.sceneType == Global.SceneType.desert) {
            Global.sceneToLoad = "Desert";
            Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
        } else if (Global.sceneType == Global.SceneType.snow) {
            Global.sceneToLoad = "Snow_bis";
            Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
        }
    }

    void MainMenu() {
        loadingWindow.SetActive(true);
        pauseWindow.SetActive(false);
        resultWindow.SetActive(false);
        resultBonusWindow.SetActive(false);
        timeText.gameObject.SetActive(false);

        Time.timeScale = 1;

        // Leaving a daily race this way counts it as lost.
        if (Global.playModeType == Global.PlayModeType.daily_race)
            DailyQuestsManager.LoseDaily();

        GPSManager.instance.ResetCache();
        // The in-game ad is skipped when the rating prompt was shown or when the shop opens first.
        Global.showInGameAd = !RaterManager.instance.TryShowing();

        if (Global.shopFirst) Global.showInGameAd = false;

        Global.sceneToLoad = "MainMenu";
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
    }

    public void OpenGarage() {
        MainMenu();
    }

    void OpenStageSelect() {
        // The flag tells the main menu to open stage select first.
        Global.StageSelectFirst = true;
        MainMenu();
    }

    public void OpenShop() {
        Global.shopFirst = true;
        MainMenu();
    }

    public void OpenResultWindow() {
        // Stops the car and hides controls before the results-or-video flow runs.
        Global.noAds = false;
        GameController.instance.playerObj.isMoving = false;
        DisableInterface();

        _ShowResultsOrVideo.Show();
    }

    public void CloseResultWindow() {
        Global.noAds = true;
        // A daily race shows the bonus result window instead of the normal one, so the matching
        // window is closed.
        if (Global.playModeType != Global.PlayModeType.daily_race)
            resultWindow.SetActive(false);
        else
            resultBonusWindow.SetActive(false);
    }

    /// <summary>
    /// Controls are hidden so no input reaches the car while the revive offer is up.
    /// </summary>
    public void OpenReviveWindow() {
        DisableInterface();
        reviveWindow.Show();
    }

    public void ShowFloatingText(Vector3 screenPos, int count, bool point) {
        ShowFloatingText(screenPos, count, point, Color.white);
    }

    /// <summary>
    /// screenPos is in viewport coordinates (0..1); it is converted by the interface camera,
    /// shifted 350 units right and flattened to y = 0. Free mode shows no floating text.
    /// </summary>
    public void ShowFloatingText(Vector3 screenPos, int count, bool point, Color textColor) {
        if (Global.playModeType == Global.PlayModeType.free_mode)
            return;

        FloatingText newText = Instantiate(point ? pointsFloatingText : cashFloatingText).GetComponent<FloatingText>();

        newText.textMesh.text = "+ " + count;

        newText.SetColor(textColor);

        Vector3 pos = MultiTouchManager.instance.interfaceCamera.ViewportToWorldPoint(screenPos);
        pos.x += 350;
        pos.y = 0.0f;
        newText.transform.position = pos;
    }

    public void ShowFloatingTextTimer(string count) {
        Color textColor = Color.white;

        // The player's world position goes through the car camera to viewport space, then is
        // placed like the other floating text.
        Vector3 screenPos =
            GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(GameController.instance
                .playerObj.transform.position);

        if (Global.playModeType == Global.PlayModeType.free_mode)
            return;

        FloatingText newText = Instantiate(timeFloatingText).GetComponent<FloatingText>();

        newText.textMesh.text = "+ " + count + "s";

        newText.SetColor(textColor);

        Vector3 pos = MultiTouchManager.instance.interfaceCamera.ViewportToWorldPoint(screenPos);
        pos.x += 350;
        pos.y = 0f;
        newText.transform.position = pos;
    }

    public void SetComboCount(int count) {
        // The combo panel slides in when the count reaches 2 or more and out when it drops below
        // 2; showed[3] makes each slide happen once per transition. Example: 1→2 slides in, 3
        // changes nothing, 1 slides out.
        if (!showed[3]) {
            if (count > 1) {
                MoveBonus(BonusType.combo, MoveType.left);
                showed[3] = true;
            }
        } else {
            if (count < 2) {
                MoveBonus(BonusType.combo, MoveType.right);
                showed[3] = false;
            }
        }

        // Any non-zero count resets the flash alpha to 1 and updates the number; 0 leaves the last
        // number in place.
        if (count != 0) {
            Color flashColor = comboFlash.material.color;
            flashColor.a = 1;
            comboFlash.material.color = flashColor;

            comboText.text = count.ToString();
        }
    }

    private void CloseTutorialPopup() {
        over100Popup.SetActive(false);
        // Resumes through the countdown, which also puts timeScale back to 1 after the popup froze
        // it.
        StartCounting(EndPause);
    }
}
