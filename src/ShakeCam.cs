using UnityEngine;

/// <summary>
/// Shakes the camera holder around its rest pose with smooth noise, within the given ranges.
/// </summary>
public class ShakeCam : MonoBehaviour
{
    public enum NoiseType
    {
        None,
        Dual
    }

    public NoiseType type = NoiseType.None;

    public Vector3 rotationShakeRange;

    public Vector3 positionShakeRange;

    private const float Speed = 100f;

    private Vector3 restPosition;

    private Quaternion restRotation;

    void Awake()
    {
        restPosition = transform.localPosition;
        restRotation = transform.localRotation;
    }

    void LateUpdate()
    {
        if (type == NoiseType.None)
        {
            transform.localPosition = restPosition;
            transform.localRotation = restRotation;
            return;
        }

        // Dual: position and rotation each follow their own noise.
        Vector3 positionNoise = SmoothRandom.GetVector3(Speed);
        Vector3 rotationNoise = SmoothRandom.GetVector3(Speed * 1.7f);
        transform.localPosition = restPosition + Vector3.Scale(positionNoise, positionShakeRange);
        transform.localRotation = restRotation * Quaternion.Euler(Vector3.Scale(rotationNoise, rotationShakeRange));
    }
}
