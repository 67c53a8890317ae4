/*
 * A component that does nothing: its Start and Update methods are empty.
 */
using UnityEngine;

public class GetRewardFacebookPopupController : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
	}
}
