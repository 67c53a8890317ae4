/*
 * On Awake, applies one fixed layout: shows ver2, zeroes the rotation of both rotate objects and
 * raises bgobject by 44.4 units.
 */
using UnityEngine;

public class GameInterfaceVer : MonoBehaviour {

	public GameObject ver1;
	public GameObject ver2;
	public GameObject rotateObj;
	public GameObject rotateCrashObj;
	public GameObject bgobject;

	// Use this for initialization
	void Awake () {
	
		Version2();
	}

	public void Version2(){
	
			ver2.SetActive(true);
			rotateObj.transform.eulerAngles = new Vector3(0, 0, 0);
			// Adds to the current position, so every call raises the background a further 44.4
			// units.
			bgobject.transform.position += new Vector3(0f, 44.4f, 0f);
			rotateCrashObj.transform.eulerAngles = new Vector3(0, 0, 0);
	}
}
