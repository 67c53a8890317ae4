/*
 * Runs the chase camera of the player's car. StartCamera parents it under the player's camera
 * holder and loads tuning for the current car. Accelerate and Turn then shift its local offset and
 * roll each time they are called, and scale the ShakeCam noise by the car's speed ratio. Stand
 * blends the local position between the starting and standing offsets. Crash plays a crash clip
 * with sounds, and it uses shakeCam, which only StartCamera sets.
 */
using System.Collections;
using UnityEngine;

public class CarCamera : MonoBehaviour
{
    [System.NonSerialized] public Transform targetTrans;
    [SerializeField] Animation _Animation;
    public AnimationCurve curve;
    [SerializeField] AnimationCurve _TurnRotation;
    public Vector3 cameraDelta;
    public Vector3 cameraDeltaStarting;
    public Vector3 cameraRotationStarting;
    float _MaxAngle = 5;
    float _CameraTurnMovement = 0.1f;
    float _CameraAccelerationMovement = 0.1f;
    float _CameraBrakingMovement = 0.1f;
    [System.NonSerialized] public float speed = (1.0f / 5);
    [SerializeField] [Range(1, 20)] float _MaxShakeRotation = 5;
    [SerializeField] [Range(0, 5)] float _MaxShakePosition = 0.15f;

    [SerializeField] float _CrashLAndingDelay = 1.35f;

    float currentEvaluation;
    GameObject _PoliceLights;
    ShakeCam shakeCam;
    bool standing;

    void Awake()
    {
        _PoliceLights = transform.Find("PoliceLightFlares").gameObject;
    }

    void Start()
    {

        // In daily races the flares show only for the Police mission car while the daily update
        // switch is on. With the switch off they show in every daily race, and they are hidden in
        // all other modes.
        if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
        {
            _PoliceLights.SetActive(DailyQuestsManager.GetDailyQuestMissionInfo().carId == "Police");
        }
        else
        {
            _PoliceLights.SetActive(Global.playModeType == Global.PlayModeType.daily_race);
        }

        if (CurveWorldManager.Instance != null)
            CurveWorldManager.Instance.SetPivotPoint(transform);
    }

    public void SetStartValues()
    {
        if (targetTrans != null)
        {
            // Pitch comes from cameraDeltaStarting.z and yaw is fixed at 90 degrees. Only x and y
            // follow the target; world z is forced to 0.
            gameObject.transform.eulerAngles = new Vector3(cameraDeltaStarting.z, 90.0f, 0);
            transform.position = new Vector3(targetTrans.position.x + cameraDeltaStarting.x, targetTrans.position.y + cameraDeltaStarting.y, 0);
        }
    }

    public void StartCamera()
    {
        shakeCam = GameController.instance.playerObj.cameraHolder.GetComponent<ShakeCam>();

        // Values are looked up by PlayerCarControl.carID and replace the field defaults of 5 and
        // 0.1.
        _MaxAngle = (InGameTSVManager.instance.CameraMaxAngle(PlayerCarControl.carID));
        _CameraTurnMovement = (InGameTSVManager.instance.CameraTurnMove(PlayerCarControl.carID));
        _CameraAccelerationMovement = (InGameTSVManager.instance.CameraAccelerationMove(PlayerCarControl.carID));
        _CameraBrakingMovement = (InGameTSVManager.instance.CameraBrakingMove(PlayerCarControl.carID));

        shakeCam.rotationShakeRange = Vector3.one;
        shakeCam.positionShakeRange = Vector3.zero;

        transform.SetParent(GameController.instance.playerObj.cameraHolder);
        transform.localPosition = cameraDeltaStarting;
        transform.localEulerAngles = cameraRotationStarting;

        shakeCam.type = ShakeCam.NoiseType.Dual;
    }

    public void Stand(bool stand)
    {
        // A repeated call with the same state is ignored, so a running blend is not restarted.
        if (stand == standing)
            return;

        // This stops every coroutine on this component. currentEvaluation is kept, so a reversed
        // blend continues from where the last one stopped.
        StopAllCoroutines();
        StartCoroutine("Standing", stand);
        standing = stand;
    }

    public void Accelerate(float acceleration)
    {
        if (OneWheelDrivingButton.IsOnOneWheel)
            return;

        Vector3 temp = transform.localPosition;
        // Only z is replaced. Acceleration of zero or below uses the braking factor, and positive
        // acceleration uses the acceleration factor: 0.5 times 0.1 puts the camera 0.05 units
        // forward.
        temp.z = acceleration * (acceleration <= 0 ? _CameraBrakingMovement : _CameraAccelerationMovement);
        transform.localPosition = temp;


        // With SpeedRatio 0.5 and the default maxima, the rotation range becomes 2.5 per axis and
        // the position range 0.075.
        if (shakeCam != null)
        {
            float shakeRotation = GameController.instance.playerObj.SpeedRatio * _MaxShakeRotation;
            shakeCam.rotationShakeRange = new Vector3(shakeRotation, shakeRotation, shakeRotation);

            float shakePosition = GameController.instance.playerObj.SpeedRatio * _MaxShakePosition;
            shakeCam.positionShakeRange = new Vector3(shakePosition, shakePosition, shakePosition);
        }
    }

    public void Turn(float turn)
    {
        Vector3 temp = transform.localEulerAngles;
        // Roll grows with speed through _TurnRotation. With _MaxAngle 5, a curve value of 0.6 and
        // turn -1, the roll is -3 degrees.
        float maxAngle = _MaxAngle * _TurnRotation.Evaluate(GameController.instance.playerObj.SpeedRatio);
        temp.z = turn * maxAngle;
        transform.localEulerAngles = temp;

        // On one wheel the roll still applies, but the sideways shift is skipped.
        if (OneWheelDrivingButton.IsOnOneWheel)
            return;

        Vector3 position = transform.localPosition;
        position.x = turn * _CameraTurnMovement;
        transform.localPosition = position;
    }

    public enum CrashDirection
    {
        Crash_Right,
        Crash_Left
    }

    public void Crash(CrashDirection direction = CrashDirection.Crash_Right)
    {
        if (_Animation.isPlaying)
        {
            return;
        }

        SoundManager.instance.StopHornSound();
        SoundManager.instance.PlayCrashSound();
        EngineSoundController.instance.StopEngine();

        shakeCam.type = ShakeCam.NoiseType.None;
        // The clip name is the enum member's name, so the Animation needs clips named Crash_Right
        // and Crash_Left.
        _Animation.Play(direction.ToString());

        // Invoke finds PlayCrashLandingSound by name, so renaming that method stops the delayed
        // sound.
        Invoke("PlayCrashLandingSound", _CrashLAndingDelay);
    }

    void PlayCrashLandingSound()
    {
        SoundManager.instance.PlayCrashLandingSound();
    }

    public void StopAnimation()
    {
        _Animation.Stop();
    }

    IEnumerator Standing(bool stand)
    {
        for (; ; )
        {
            yield return null;
            if (!GameController.instance.isPaused)
            {

                // Outside pause, each frame moves the value up by 1/1.5 per second (0 to 1 in 1.5
                // s) or down (1 to 0 in about 1.33 s).
                if (stand)
                    currentEvaluation += Time.deltaTime / 1.5f;
                else
                    currentEvaluation -= Time.deltaTime / 1.333f;

                if ((currentEvaluation > 1) || (currentEvaluation < 0))
                    break;

                var evaluation = curve.Evaluate(currentEvaluation);
                this.transform.localPosition = Vector3.Lerp(cameraDeltaStarting, cameraDelta, evaluation);
            }
        }
        // Clamping leaves the value exactly at 0 or 1 for the next blend.
        currentEvaluation = Mathf.Clamp01(currentEvaluation);
    }
}
