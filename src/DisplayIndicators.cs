/*
 * Refreshes the dashboard readouts in LateUpdate from GameController.instance: speed, distance,
 * gear, and a row of dot sprites lit up to the speed ratio. It also runs in edit mode, returning
 * early while no instance exists. Two context-menu commands build the dots. Create Dots clones the
 * first dot _Count times along a curve, and Fill Array gathers the container's children into
 * _SpeedIndicator.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DisplayIndicators : MonoBehaviour {

	[SerializeField]
	private TextMesh _Speed;

	[SerializeField]
	private TextMesh _Distance;

	[SerializeField]
	private TextMesh _Gear;

	[SerializeField]
	private GameObject _FirstDot;

	[SerializeField]
	private GameObject _LastDot;

	[SerializeField]
	private int _Count;

	[SerializeField]
	private Transform _Container;

	[SerializeField]
	private SpriteRenderer[] _SpeedIndicator;


	void LateUpdate(){
		if(GameController.instance == null)
			return;

		_Speed.text = GameController.instance.playerObj.currentSpeed.ToString("000");
		_Distance.text = GameController.instance.distanceTravelled.ToString("00 000");
		_Gear.text = GameController.instance.playerObj.GetCurrentGear().ToString("0");

		SetSpeed(GameController.instance.playerObj.SpeedRatio);
	}

	private void SetSpeed( float ratio ){
		// Dot i shows when i <= round(ratio * _Count), so dot 0 is lit even at rest; e.g. ratio
		// 0.5 with a _Count of 20 lights dots 0 to 10.
		int maxIndex = Mathf.RoundToInt( ratio * _Count);
		for (int i = 0; i < _SpeedIndicator.Length; ++i) {
			_SpeedIndicator [i].enabled = i <= maxIndex;
		}
	}

	[ContextMenu("Create Dots")]
	private void CreateDots(){
		// Each clone steps back along its predecessor's local right by the first-to-last x
		// distance over _Count, and turns by twice the first dot's z angle over _Count.
		float widthSum = _FirstDot.transform.localPosition.x - _LastDot.transform.localPosition.x;
		float xOffset = widthSum / _Count;

		float totalAngle = 2 * _FirstDot.transform.localEulerAngles.z;
		float angleOffset = totalAngle / _Count;

		Transform currentParent = _FirstDot.transform;

		for (int i = 0; i < _Count; ++i) {
			GameObject obj = GameObject.Instantiate(_FirstDot);
			obj.transform.SetParent( _Container );
		
			Vector3 newPosition = currentParent.localPosition;
			newPosition -= currentParent.right * xOffset;
			obj.transform.localPosition = newPosition;
			Vector3 newEuler = currentParent.localEulerAngles;
			newEuler.z -= angleOffset;
			obj.transform.localEulerAngles = newEuler;

			currentParent = obj.transform;
		}
	}

	[ContextMenu("Fill Array")]
	private void FillArray(){
		// The array holds _Count + 2 entries, so the container must have no more children than
		// that.
		_SpeedIndicator = new SpriteRenderer[ _Count + 2];
		int i = 0;
		foreach (Transform t in _Container) {
			_SpeedIndicator[i] = t.GetComponent<SpriteRenderer>();
			++i;
		}
	}

}
