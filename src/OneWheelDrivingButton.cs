/*
 * A speed-gated ability button that tilts the player's car onto one wheel for a set time, then
 * runs a cooldown before it can be used again. Each frame Update lights the icon only while the
 * car moves faster than the activation speed; a touch or the N key then calls Activate, which
 * raises the Stand animation and camera pose, records the start x position and starts the
 * CountDown coroutine with Deactivate as its finishing callback. While standing, ShowPoints runs
 * every half second and pops up any large score gained. Deactivate banks the distance, shows a
 * visible cooldown countdown and schedules Reactivate. Timer, flags and tallies are static, so
 * they are shared by every instance and survive the object being disabled.
 */
using UnityEngine;
using System.Collections;

public class OneWheelDrivingButton : GameBoolButton
{
    public static float s_BrakeMod = 0.5f;
    public static float s_TurnMod = 0.5f;

    public static float s_OneWheelSpeedingScoreMod = 1f;
    public static float s_OneWheelNearMissScoreMod = 1f;
    public static float s_OneWheelWrongWayScoreMod = 1f;

    public static int s_CashDistanceTravelled = 10;
    public static int s_CashWrongWayDriving = 10;
    public static int s_CashNearMisses = 10;
    public static int s_CashSpeeding = 10;

    /// <summary>
    /// Cash earned across all one-wheel runs, rounded to an integer. Distance is divided by its
    /// cash value, while the other three tallies are multiplied. For example, 250 distance over 10
    /// gives 25, plus 3 near misses times 10 gives 30, plus 2.4 s speeding times 10 gives 24, plus
    /// 0 s wrong-way, for 79 in total.
    /// </summary>
    public static int TotalMoney
    {
        get
        {
            return Mathf.RoundToInt(OneWheelDrivingButton.s_DistanceTravelled / s_CashDistanceTravelled + 
                OneWheelDrivingButton.s_NearMisses * s_CashNearMisses + s_SpeedingTime * s_CashSpeeding + s_WrongWayTime * s_CashWrongWayDriving);
        }
    }

    [SerializeField] private float _ActivationSpeed = 100f;
    [SerializeField] private float _StandingTime = 2f;
    [SerializeField] private float _ReactivationTime = 5f;
    [SerializeField] private SpriteRenderer _Icon;
    [SerializeField] private Color _ActiveColor = Color.yellow;
    [SerializeField] private Color _InactiveColor = Color.white;
    [SerializeField] private MeshRenderer _CooldownIndicator;
    [SerializeField] private TextMesh _CooldownTimer;

    // static so that we can resume the countdown if it was paused and player exited the game
    private static float duration;
    private static float timer;
    private static System.Action _OnCountDownFinished;
    /// <summary>
    /// X position of the player when the current one-wheel run began; distances are measured from
    /// it.
    /// </summary>
    public static float s_LastPosition;
    public static float s_DistanceTravelled;
    public static float s_WrongWayTime;
    public static float s_SpeedingTime;
    public static int s_NearMisses;
    public static int s_NearMissScore;

    private static bool _IsActive = true;
    public static bool IsOnOneWheel
    {
        get { return _IsOnOneWheel; }
    }
    private static bool _IsOnOneWheel;
    private float _LastSpeedingTime;
    private float _LastWrongWayTime;
    private int _LastNearMissScore;

    /// <summary>
    /// Distance covered in the current run only, from the recorded start x to the player's x now,
    /// in Global.meter units. s_DistanceTravelled only gains this amount when Deactivate runs.
    /// </summary>
    public static float s_DistanceTravelledOnce
    {
        get { return (GameController.instance.playerObj.transform.position.x - s_LastPosition)/Global.meter; }
    }

    public override void OnTouchDown(Vector3 touchPos)
    {
        base.OnTouchDown(touchPos);
        Activate();
    }
    /// <summary>
    /// Restarts the countdown with digits shown, so a countdown cut off by disabling continues from
    /// the static timer. If the timer is already zero, the loop ends at once, hides the indicator
    /// and runs any pending callback.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("CountDown", true);
    }

    /// <summary>
    /// The early return means repeated calls do nothing once the car is back on all wheels.
    /// </summary>
    public void Deactivate()
    {
        if (!_IsOnOneWheel) return;
        GameController.instance.playerObj._Animator.SetBool("Stand", false);
        GameController.instance.carCamera.Stand(false);

        _IsOnOneWheel = false;
        s_DistanceTravelled += (GameController.instance.playerObj.transform.position.x - s_LastPosition)/Global.meter;
        // Ends the standing countdown before the cooldown countdown reuses the same static timer.
        StopAllCoroutines();
        timer = _ReactivationTime;
        duration = _ReactivationTime;
        // The cooldown countdown only draws the timer and calls nothing when done; Reactivate is
        // scheduled separately through Invoke for the same length.
        _OnCountDownFinished = null;
        StartCoroutine("CountDown", true);
        CancelInvoke("ShowPoints");
        Invoke("Reactivate", _ReactivationTime);
    }

    /// <summary>
    /// Static reset of countdown and flags. A pending countdown callback is dropped and the button
    /// counts as usable again.
    /// </summary>
    public static void ResetTimer()
    {
        timer = 0;
        _IsActive = true;
        _IsOnOneWheel = false;
        _OnCountDownFinished = null;
    }

    public void ResetValues()
    {
        s_DistanceTravelled = 0;
        s_SpeedingTime = 0;
        s_WrongWayTime = 0;
        s_NearMisses = 0;
        s_NearMissScore = 0;
    }


    /// <summary>
    /// Serialized defaults are overwritten by tuning values from InGameTSVManager before the
    /// tallies and timer are reset.
    /// </summary>
    void Start()
    {
        _ActivationSpeed = InGameTSVManager.instance.OneWheelMinimalSpeed;
        _StandingTime = InGameTSVManager.instance.OneWheelDuration;
        _ReactivationTime = InGameTSVManager.instance.OneWheelCooldown;

        s_OneWheelSpeedingScoreMod = InGameTSVManager.instance.OneWheelSpeedingScoreMod;
        s_OneWheelNearMissScoreMod = InGameTSVManager.instance.OneWheelNearMissScoreMod;
        s_OneWheelWrongWayScoreMod = InGameTSVManager.instance.OneWheelWrongWayScoreMod;

        s_CashDistanceTravelled = InGameTSVManager.instance.OneWheelCashDistance;
        s_CashWrongWayDriving = InGameTSVManager.instance.OneWheelCashWrongWay;
        s_CashNearMisses = InGameTSVManager.instance.OneWheelCashNearMiss;
        s_CashSpeeding = InGameTSVManager.instance.OneWheelCashFast;


        s_BrakeMod = InGameTSVManager.instance.OneWheelBrakingMod;
        s_TurnMod = InGameTSVManager.instance.OneWheelTurnMod;
        ResetValues();
        ResetTimer();
    }

    void Update()
    {
        if (GameController.instance == null) return;
        // Offers the button only while the player is moving and faster than the activation speed;
        // SetActive itself ignores this while standing or cooling down.
        SetActive(GameController.instance.playerObj.isMoving && GameController.instance.playerObj.currentSpeed > _ActivationSpeed);
        if (Input.GetKeyDown(KeyCode.N)) Activate();
    }

    /// <summary>
    /// Changes availability only when it differs from the current state, the car is not standing
    /// and no Reactivate is pending. The icon colour is updated only on an actual change.
    /// </summary>
    void SetActive(bool active)
    {
        if (_IsActive == active) return;
        if (_IsOnOneWheel) return;
        if (IsInvoking("Reactivate")) return;
        _IsActive = active;
        _Icon.color = active ? _ActiveColor : _InactiveColor;
    }

    void Activate()
    {
        // Requires availability from SetActive or Reactivate, so an unavailable button ignores
        // touches and key presses.
        if (!_IsActive) return;
        GameController.instance.playerObj._Animator.SetBool("Stand", true);
        GameController.instance.carCamera.Stand(true);
        _IsOnOneWheel = true;
        s_LastPosition  = (GameController.instance.playerObj.transform.position.x);
        _IsActive = false;
        _Icon.color = _InactiveColor;
        timer = _StandingTime;
        duration = _StandingTime;
        // When the standing time runs out, CountDown calls Deactivate; the false argument hides
        // the digits during this phase.
        _OnCountDownFinished = Deactivate;
        StartCoroutine("CountDown", false);
        //points per 0.5 seconds:
        _LastSpeedingTime = s_SpeedingTime;
        _LastWrongWayTime = s_WrongWayTime;
        _LastNearMissScore = s_NearMissScore;

        // Starts the half-second score popups that Deactivate cancels.
        InvokeRepeating("ShowPoints", .5f, .5f);
    }

    /// <summary>
    /// Runs one frame per loop pass, and the timer does not advance while the game is paused. The
    /// cutoff uses the ratio from the previous pass, clamped to 0..1 by InverseLerp. The digits use
    /// the ceiling of the remaining time, so 2.3 s shows "3". Afterwards the indicator and text are
    /// cleared and the stored callback runs once.
    /// </summary>
    IEnumerator CountDown(bool showTimer = true)
    {
        _CooldownIndicator.enabled = true;
        float ratio = 1f;
        while (timer > 0)
        {
            yield return null;

            if (!GameController.instance.isPaused)
            {
                _CooldownIndicator.material.SetFloat("_Cutoff", Mathf.InverseLerp(0f, 1f, ratio));
                timer -= Time.deltaTime;
                ratio = timer / duration;
                _CooldownTimer.text = showTimer ? Mathf.CeilToInt(timer).ToString() : string.Empty;
            }
        }
        _CooldownIndicator.enabled = false;
        _CooldownTimer.text = string.Empty;
        if (_OnCountDownFinished != null)
        {
            _OnCountDownFinished();
            _OnCountDownFinished = null;
        }
    }

    void Reactivate()
    {
        _IsActive = true;
        _Icon.color = _ActiveColor;
    }

    /// <summary>
    /// Scores only what was gained since the previous tick. Speeding and wrong-way times are scaled
    /// by their modifiers, and near-miss score is added unscaled. For example, 0.5 s speeding with
    /// a modifier of 100 gives 50; adding 80 near-miss points makes 130, which is shown.
    /// </summary>
    void ShowPoints()
    {
        float speedingTime = s_SpeedingTime - _LastSpeedingTime;
        float wrongWay = s_WrongWayTime - _LastWrongWayTime;
        int nearMissScore = s_NearMissScore - _LastNearMissScore;
        int score = Mathf.RoundToInt(speedingTime * s_OneWheelSpeedingScoreMod + wrongWay * s_OneWheelWrongWayScoreMod + nearMissScore);
        if (score > 100)
            GameInterface.instance.ShowFloatingText(Vector3.zero, score, true, _ActiveColor);

        // Baselines move on even when nothing was shown, so gains of 100 or less are not carried
        // into the next tick.
        _LastSpeedingTime = s_SpeedingTime;
        _LastWrongWayTime = s_WrongWayTime;
        _LastNearMissScore = s_NearMissScore;
    }
}
