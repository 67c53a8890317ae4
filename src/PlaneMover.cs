/*
 * Keeps an object at a fixed x offset ahead of the camera each LateUpdate, which runs after the
 * camera has moved that frame. Its height is the starting y plus a scaled bend value. When _MoveLR
 * is on, depth also shifts by the bend value and is clamped to -100..100.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class PlaneMover : MonoBehaviour
{
    [SerializeField]
    private Camera _Camera;
    [SerializeField]
    private bool _MoveLR;

    [SerializeField]
    private float _MoveLRFactor = -0.05f;
    [SerializeField]
    private float _MoveUDFactor = -30.0f;
    [SerializeField]
    private float _Offset = 179f;

    private Transform _Trans;
    private Transform _CamTrans;
    [SerializeField]
    private Vector3 _InitPos;

    private Vector3 _CurrentBend;

    void Start()
    {
        // Falls back to the car camera when none is assigned.
        if (_Camera == null) { _Camera = GameController.instance.carCamera.GetComponent<Camera>(); }
        _Trans = transform;
        _CamTrans = _Camera.transform;
        // Overwrites the serialized value with the actual starting position.
        _InitPos = _Trans.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        _Trans.position = new Vector3(
            _CamTrans.position.x + _Offset,
            _InitPos.y + _CurrentBend.y * _MoveUDFactor,
            _MoveLR ? Mathf.Clamp(_Trans.position.z + _CurrentBend.x * _MoveLRFactor, -100, 100) : _Trans.position.z);
    }
}
