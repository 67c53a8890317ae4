using UnityEngine;

/// <summary>
/// A one-off shake added at run time: moves (and turns) the object randomly around its pose, fading out
/// over the duration, then puts it back and removes itself.
/// </summary>
public class Shake : MonoBehaviour
{
    [SerializeField]
    private float _Duration = 0.5f;

    private float positionIntensity;
    private float rotationIntensity;
    private float delay;
    private float elapsed;
    private bool shaking;
    private Vector3 restPosition;
    private Quaternion restRotation;

    public void StartShake(float positionIntensity, float rotationIntensity, float delay)
    {
        this.positionIntensity = positionIntensity;
        this.rotationIntensity = rotationIntensity;
        this.delay = delay;
        elapsed = 0f;
        restPosition = transform.localPosition;
        restRotation = transform.localRotation;
        shaking = true;
    }

    void LateUpdate()
    {
        if (!shaking)
            return;

        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }

        elapsed += Time.deltaTime;
        if (elapsed >= _Duration)
        {
            transform.localPosition = restPosition;
            transform.localRotation = restRotation;
            shaking = false;
            Destroy(this);
            return;
        }

        float fade = 1f - elapsed / _Duration;
        transform.localPosition = restPosition + Random.insideUnitSphere * positionIntensity * fade;
        transform.localRotation = restRotation * Quaternion.Euler(Random.insideUnitSphere * rotationIntensity * fade);
    }
}
