/*
 * Turns two rotation matrices on this renderer's material at a rate that follows the player's
 * speed ratio, with the second matrix turning the opposite way.
 */
using UnityEngine;

public class SetRotation : MonoBehaviour {

    float speedRatio = 0;
    float angle = 0;
    Vector3 direction = new Vector3(1, 0, -1);
    int speed = 60;
	// Use this for initialization
	void Start () {
        angle = 0;
    }
	
	// Update is called once per frame
	void Update () {
        speedRatio = GameController.instance.playerObj.SpeedRatio;
        // The angle grows by speed ratio times 60 degrees per second, so a ratio of 0.5 adds 30
        // degrees each second.
        angle += Time.deltaTime * speedRatio * speed;
        // The direction (1, 0, -1) turns the angle about x and the negated angle about z.
        Quaternion rotQ = Quaternion.Euler(angle * direction);
        Matrix4x4 rot = new Matrix4x4();
        rot.SetTRS(Vector3.zero, rotQ, Vector3.one);
        GetComponent<Renderer>().material.SetMatrix("_Rotation", rot);
        // The negated angle makes the second matrix counter-rotate against the first.
        rotQ = Quaternion.Euler(-angle * direction);
        rot.SetTRS(Vector3.zero, rotQ, Vector3.one);
        GetComponent<Renderer>().material.SetMatrix("_Rotation2", rot);
    }
}
