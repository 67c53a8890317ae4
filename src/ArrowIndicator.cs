/*
 * Turns a gauge needle about its local z axis to show the player's speed, RPM or gear. The value
 * is taken as a fraction of its maximum and mapped linearly from _MinAngle to _MaxAngle. Start
 * reads the maxima once from GameController.instance.playerObj, and Update sets the angle every
 * frame.
 */
using UnityEngine;

public class ArrowIndicator : MonoBehaviour
{
	private enum ValueRefference
	{
		SPEED,
		RPM,
		GEAR
	}

	[SerializeField]
	private ArrowIndicator.ValueRefference _ValueRefference;

	[SerializeField]
	private float _MinAngle;

	[SerializeField]
	private float _MaxAngle;

	private Transform _Transform;

	private Vector3 _Rotation;

	private float _Magnitude;

	private float _MaxSpeed;

	private int _GearsCount;

	private float _RotateAngle;

	/// <summary>
	/// This default is replaced in Start by the player's MaxRPM.
	/// </summary>
	private float _MaxRPM = 5000f;

	private void Awake()
	{
		this._Transform = base.transform;
	}

	private void Start()
	{
		// The starting x and y angles are kept, so later frames change z only.
		this._Rotation = this._Transform.localEulerAngles;
		// The span is negative when _MaxAngle is below _MinAngle, and then the needle turns the
		// other way.
		this._Magnitude = this._MaxAngle - this._MinAngle;
		this._MaxSpeed = GameController.instance.playerObj.MaxSpeed;
		this._GearsCount = GameController.instance.playerObj.gears.Length;
		this._MaxRPM = GameController.instance.playerObj.MaxRPM;
	}

	private void Update()
	{
		switch (this._ValueRefference)
		{
		case ArrowIndicator.ValueRefference.SPEED:
			this._RotateAngle = GameController.instance.playerObj.currentSpeed / this._MaxSpeed;
			break;
		case ArrowIndicator.ValueRefference.RPM:
			this._RotateAngle = GameController.instance.playerObj.CurrentRPM / this._MaxRPM;
			break;
		case ArrowIndicator.ValueRefference.GEAR:
			this._RotateAngle = GameController.instance.playerObj.GetCurrentGear() / (float)this._GearsCount;
			break;
		}
		// Example: min -120, max 120, speed 50 of max 100 gives -120 + 0.5 * 240 = 0. The fraction
		// is not clamped, so values above the maximum go past _MaxAngle.
		this._Rotation.z = this._MinAngle + this._RotateAngle * this._Magnitude;
		this._Transform.localEulerAngles = this._Rotation;
	}
}
