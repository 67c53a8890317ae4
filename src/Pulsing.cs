/*
 * Pulses an object by scaling it linearly between its starting scale and that scale times
 * sizeMultiplier, reversing direction every timeToResize seconds.
 */
using UnityEngine;
using System;

public class Pulsing : MonoBehaviour
{

	[NonSerialized]
    public Vector3 minSize;
    [NonSerialized]
    public Vector3 maxSize;
    /// <summary>
    /// Read only in Awake, so later changes do not alter maxSize.
    /// </summary>
    [NonSerialized]
    public float sizeMultiplier = 1.2f;
    private float time = 0;
    private float timeToResize = 0.5f;
    private bool growUp = true;

    void OnDisable()
    {
        // Only the scale resets; time and growUp keep their values, so re-enabling resumes the
        // interrupted phase from minSize.
        transform.localScale = minSize;
    }

    void Awake()
    {
        minSize = transform.localScale;
        // E.g. a starting scale of (1,1,1) gives a maxSize of (1.2,1.2,1.2).
        maxSize = minSize * sizeMultiplier;
    }

    void Update()
    {
        time += Time.deltaTime;
        if(growUp)
        {
            // At the end of a phase the scale snaps exactly to maxSize and time restarts at 0,
            // dropping any overshoot.
            if(time >= timeToResize)
            {
                time = 0;
                growUp = !growUp;
                transform.localScale = maxSize;
            }
            else
            {
                // Halfway, at time 0.25, a scale going from 1 to 1.2 is 1.1 on each axis.
                float scaleX = minSize.x + (maxSize.x - minSize.x) * (time / timeToResize);
                float scaleY = minSize.y + (maxSize.y - minSize.y) * (time / timeToResize);
                float scaleZ = minSize.z + (maxSize.z - minSize.z) * (time / timeToResize);
                transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
            }
        }
        else
        {
            if(time >= timeToResize)
            {
                time = 0;
                growUp = !growUp;
                transform.localScale = minSize;
            }
            else
            {
                // Mirror of the growing branch, interpolating from maxSize back down to minSize.
                float scaleX = maxSize.x - (maxSize.x - minSize.x) * (time / timeToResize);
                float scaleY = maxSize.y - (maxSize.y - minSize.y) * (time / timeToResize);
                float scaleZ = maxSize.z - (maxSize.z - minSize.z) * (time / timeToResize);
                transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
            }
        }
    }
}
