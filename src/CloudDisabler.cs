/*
 * Hides all child sprite renderers while the player is farther than distanceComparer, measured in
 * x and y only, and shows them again within range.
 */
using UnityEngine;

public class CloudDisabler : MonoBehaviour
{
    [SerializeField]
    private Transform player;
    [SerializeField]
    private float distanceComparer;

    public SpriteRenderer[] children;
    private bool cloudEnabled = true;

    private void Awake()
    {
        children = GetComponentsInChildren<SpriteRenderer>();
    }

    private void Update()
    {
        Vector2 playerVec = new Vector2(player.position.x, player.position.y);
        Vector2 positionVec = new Vector2(transform.position.x, transform.position.y);

        if (Vector2.Distance(playerVec, positionVec) > distanceComparer)
        {
            // cloudEnabled limits the loops to the frame on which the threshold is crossed.
            if (cloudEnabled)
            {
                cloudEnabled = false;
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].enabled = false;
                }
            }
        }
        else
        {
            if (!cloudEnabled)
            {
                cloudEnabled = true;
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].enabled = true;
                }
            }
        }
    }
}
