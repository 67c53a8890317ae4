/*
 * Routes a single touch to the Touchable it hits on this object's layer. When the touch starts, it
 * raycasts from this camera and sends touch down. While one touch stays, it sends drag to the same
 * Touchable. When no touches remain, it sends touch up and forgets the Touchable.
 */
using System;
using UnityEngine;

public class TouchManager : MonoBehaviour {

	public static TouchManager instance;

	[System.NonSerialized]
	public Camera interfaceCamera;
	
	private Touchable buttonPressed;

	[System.NonSerialized]
	public Vector3 leftTop;
	[System.NonSerialized]
	public Vector3 rightBottom;
	[System.NonSerialized]
	public Vector3 center;

	void Awake () {
		instance = this;
		interfaceCamera = GetComponent<Camera>();

		// Screen point (0,0) is the screen's bottom-left corner, and center is the midpoint of the
		// two mapped corners.
		leftTop = interfaceCamera.ScreenToWorldPoint(Vector3.zero);
		rightBottom = interfaceCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		center = new Vector3((rightBottom.x + leftTop.x) / 2f, (rightBottom.y + leftTop.y) / 2f, 0);
	}

	void Update () {
		if (Input.touchCount == 1)
		{
			if (buttonPressed == null)
			{
				Ray ray = interfaceCamera.ScreenPointToRay(Input.touches[0].position);
				RaycastHit hit;
				// The ray reaches at most 1000 units and hits only colliders on this GameObject's
				// layer.
				if (Physics.Raycast(ray, out hit, 1000, 1 << gameObject.layer))
				{
					Touchable touchable = hit.collider.gameObject.GetComponent<Touchable>();
					if (touchable != null)
					{
						touchable.OnTouchDown(Input.touches[0].position);
						buttonPressed = touchable;
					}
				}
			}
			else
			{
				buttonPressed.OnTouchDrag(Input.touches[0].position);
			}
		}
		else if (Input.touchCount == 0 && buttonPressed != null)
		{
			buttonPressed.OnTouchUp();
			buttonPressed = null;
		}
	}
}
