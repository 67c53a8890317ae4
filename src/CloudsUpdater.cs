/*
 * Steps every listed cloud once per frame.
 */
using UnityEngine;

public class CloudsUpdater : MonoBehaviour
{
    public CloudMovement[] clouds;

    private void Update()
    {
        for (int i = 0; i < clouds.Length; i++)
        {
            clouds[i].UpdateExternal();
        }
    }
}
