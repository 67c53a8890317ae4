using UnityEngine;

public class MC_AutoRotate : MonoBehaviour
{
    public Vector3 rotation;

    // Update is called once per frame
    void Update()
    {
        // rotation is in degrees per second about each local axis, so the spin does not depend on
        // frame rate.
        transform.Rotate(rotation * Time.deltaTime, Space.Self);
    }
}
