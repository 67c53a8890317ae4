/*
 * Each LateUpdate, while isMoving is set and the game is not paused, moves the car forward at
 * currentSpeed converted by Global.GetUnitySpeed. It also sets yaw from turnValue, keeps the
 * collider between the outer track lines and spins the wheels.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{

    [System.NonSerialized]
    public float currentSpeed = 0;
    [System.NonSerialized]
    public bool backward = false;

    public float maxSpeed;
    public float turnSpeed = 10;
    [System.NonSerialized]
    public float turnValue = 0;
    public Collider carCollider;
    public bool isMoving = true;

    public Transform[] wheelObjs;

    public float wheelSpeed = 0;

    public bool wheelRotate = false;


    void Awake()
    {
        // This replaces any inspector value with the BoxCollider whose bounds the lane clamp uses.
        carCollider = gameObject.GetComponent<BoxCollider>();
    }

    void LateUpdate()
    {
        if (!isMoving || GameController.instance.isPaused)
        {
            return;
        }

        gameObject.transform.Translate(new Vector3(0, 0, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));

        // Yaw is turnValue times turnSpeed added to 90 degrees, or to 270 when backward: turnValue
        // 0.5 with turnSpeed 10 gives 95.
        gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.eulerAngles.x, turnValue * turnSpeed + (!backward ? 90 : 270), gameObject.transform.eulerAngles.z);

        // The lower z edge is held at or below 1.8 units under the first track's left line. The
        // upper edge is held at or above 1.8 units over the last track's right line.
        if (transform.position.z - carCollider.bounds.size.z / 2 > GameController.instance.tracks[0].leftLine.transform.position.z - 1.8f)
        {
            Vector3 carPos = transform.position;
            carPos.z = GameController.instance.tracks[0].leftLine.transform.position.z + carCollider.bounds.size.z / 2 - 1.8f;
            transform.position = carPos;


        }

        if (transform.position.z + carCollider.bounds.size.z / 2 < GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z + 1.8f)
        {
            Vector3 carPos = transform.position;
            carPos.z = GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z - carCollider.bounds.size.z / 2 + 1.8f;
            transform.position = carPos;
        }

        foreach (var item in wheelObjs)
        {
            // wheelSpeed is in degrees per second: around local x by default, or local z when
            // wheelRotate is set.
            if (!wheelRotate)
                item.Rotate(wheelSpeed * Time.deltaTime, 0, 0);
            else
                item.Rotate(0, 0, wheelSpeed * Time.deltaTime);
        }
    }
}
