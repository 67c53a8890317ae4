/*
 * Orbits a car showcase by setting a pivot's yaw and pitch, both in play and in the editor, with
 * optional automatic swinging. Context menu entries store the current rotation as a limit and save
 * or restore the camera and car placements. Rotate handles both drag input and auto-rotation: it
 * updates the angles, advances the swing timer, clamps pitch and writes the result to the pivot.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowcaseCamera : MonoBehaviour
{
    [SerializeField]
    private Camera _Camera;
    [SerializeField]
    private Transform _Spawn;
    [SerializeField]
    private Transform _Pivot;
    [Range(-180f, 180f)]
    [SerializeField]
    private float _LR_Rotation;
    [Range(-45f, 45f)]
    [SerializeField]
    private float _TD_Rotation;

    [SerializeField]
    private Vector3 _CameraPosition;
    [SerializeField]
    private Vector3 _CameraRotation;
    [Range(1f, 180f)]
	[SerializeField]
	private float _CameraFOV;

	[SerializeField]
	private Vector3 _CarRotation;
    [SerializeField]
    private Vector3 _CarPosition;

	[SerializeField]
	private bool _AutoRotate;
	[SerializeField]
	private float _AutoRotateSpeed = 5f;
	[SerializeField]
	private AnimationCurve _Curve;
	private float step;
	private float speed;
	private float timer;

	[SerializeField]
	private float _MaxLeft;
	[SerializeField]
	private float _MaxRight;
	[SerializeField]
	private float _MaxTop;
	[SerializeField]
	private float _MaxBottom;

    [SerializeField]
    private Vector3 _CarSavedRotation;
    [SerializeField]
    private Vector3 _CarSavedPosition;

    [SerializeField]
    private Vector3 _CameraSavedRotation;
    [SerializeField]
    private Vector3 _CameraSavedPosition;
    [SerializeField]
    private float _CameraSavedFOV;

	private void Start()
	{
		// step is the timer rate: auto speed divided by the left-right span, so speed 5 with
		// limits 30 and -30 gives 5/60. The timer starts at the part already swept from the left
		// limit, so a yaw of 24 gives 6 * 5/60 = 0.5.
		step = _AutoRotateSpeed / (_MaxLeft - _MaxRight);
		timer = (_MaxLeft - _LR_Rotation) * step;
	}

    private void Update()
    {
		// speed is zero until the first Rotate call derives it from the curve.
		if(_AutoRotate)
		    Rotate(Vector2.right * Time.deltaTime * speed);
    }

    [ContextMenu ("Save Positions")]
    private void SavePositions () {
        _CameraSavedPosition = _CameraPosition;
        _CameraSavedRotation = _CameraRotation;
        _CameraSavedFOV = _CameraFOV;

        _CarSavedRotation = _CarRotation;
        _CarSavedPosition = _CarPosition;
    }

	[ContextMenu("Set Left")]
	private void MaxLeft()
	{
		_MaxLeft = _LR_Rotation;
	}

	[ContextMenu("Set Right")]
	private void MaxRight()
	{
		_MaxRight = _LR_Rotation;
	}

	[ContextMenu("Set Top")]
	private void MaxTop()
	{
		_MaxTop = _TD_Rotation;
	}

	[ContextMenu("Set Bottom")]
	private void MaxBottom()
	{
		_MaxBottom = _TD_Rotation;
	}

    [ContextMenu("Restore Positions")]
    private void LoadPositions () {
        _Camera.transform.localPosition = _CameraSavedPosition;
        _Camera.transform.localEulerAngles = _CameraSavedRotation;
        _Camera.fieldOfView = _CameraSavedFOV;

		// The stored angles reset to zero, but the pivot keeps its angles until Rotate runs again.
		_LR_Rotation = _TD_Rotation = 0f;

        if (_Spawn != null) {
            _Spawn.localPosition = _CarSavedPosition;
            _Spawn.localEulerAngles = _CarSavedRotation;
        }
    }

	private Vector3 angle;
    public void Rotate(Vector2 delta)
    {
        // Drag input is damped, half for yaw and a fifth for pitch, and subtracted, so a rightward
        // drag lowers the yaw.
        _LR_Rotation -= delta.x * 0.5f;
        _TD_Rotation -= delta.y * 0.2f;
		if (_AutoRotate) {
			// Once the timer passes 1 it restarts and the swing direction flips; the speed is the
			// curve sampled at the timer.
			if (timer > 1f) {
				timer = 0f;
				_AutoRotateSpeed *= -1f;
			}
			else
				timer += Time.deltaTime * step;

			speed = _AutoRotateSpeed * _Curve.Evaluate(timer);
		}
		// Pitch is clamped between the top and bottom limits, which needs top below bottom; yaw is
		// not clamped here.
		if (_TD_Rotation < _MaxTop) {
			_TD_Rotation = _MaxTop;
		}
		else if (_TD_Rotation > _MaxBottom) {
			_TD_Rotation = _MaxBottom;
		}

		angle = _Pivot.localEulerAngles;
        angle.y = _LR_Rotation;
		angle.x = _TD_Rotation;
		// Pitch is written to both the x and the z axis of the pivot.
		angle.z = _TD_Rotation;
		_Pivot.localEulerAngles = angle;
    }
}
