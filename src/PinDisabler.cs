/*
 * Hides a map pin's child objects and switches off its box collider while the player is farther
 * away than a set distance in the XY plane, and restores them when the player comes back within
 * range. The pinEnabled flag means objects are toggled only when the player crosses the distance
 * threshold, not on every frame. Awake collects only the direct children.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinDisabler : MonoBehaviour
{
    [SerializeField]
    private Transform player;
    [SerializeField]
    private float distanceComparer = 0f;

    private SpriteRenderer myRenderer;
    private BoxCollider myCollider;

    public GameObject[] children;

    private bool pinEnabled = true;

    void Awake()
    {
        myCollider = GetComponent<BoxCollider>();
        List<GameObject> childrenList = new List<GameObject>();
        foreach (Transform child in transform)
        {
            childrenList.Add(child.gameObject);
        }
        children = childrenList.ToArray();
    }

    void Update()
    {
        // Depth is ignored, so only the XY separation counts.
        Vector2 playerPos = new Vector2(player.position.x, player.position.y);
        Vector2 pinPos = new Vector2(transform.position.x, transform.position.y);

        if (Vector2.Distance(playerPos, pinPos) > distanceComparer)
        {
            if (pinEnabled)
            {
                pinEnabled = false;
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].SetActive(false);
                }
                myCollider.enabled = false;
            }
        }
        else
        {
            if (!pinEnabled)
            {
                pinEnabled = true;
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].SetActive(true);
                }
                myCollider.enabled = true;
            }
        }

    }
}
