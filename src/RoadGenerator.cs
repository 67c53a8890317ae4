/*
 * Keeps four road segments in a row along X, chosen at random from roadBlocks with no two adjacent
 * crossRoad segments. When the player triggers the first, a segment not in the row is placed after
 * the last and the row shifts by one.
 */
using UnityEngine;

public class RoadGenerator : MonoBehaviour {

    public RoadBlock[] roadBlocks;

    RoadBlock block1;
    RoadBlock block2;
    RoadBlock block3;
    RoadBlock block4;

    // Use this for initialization
    void Start () {
        SetStartBlocks();
    }

    public void SwitchRoadBlocks(RoadBlock roadBlock)
    {
        // Triggers on the other three segments are ignored.
        if (roadBlock == block1)
        {
            RoadBlock rb = roadBlocks[Random.Range(0,roadBlocks.Length)];
            // Needs at least five entries and a non-crossRoad candidate whenever block4 is a
            // crossroad, or this retry loop never ends.
            while(block1 == rb || block2 == rb || block3 == rb || block4 == rb || (block4.crossRoad &&  rb.crossRoad))
            {
                rb = roadBlocks[Random.Range(0, roadBlocks.Length)];
            }
            rb.ResetSwitching();
           
            Vector3 pos = block4.transform.position;
            // Centres are half of each width apart, e.g. block4 at 20 with width 10 and rb width 6
            // puts rb at 28.
            pos.x += block4.GetSize() / 2 + rb.GetSize() / 2;
            rb.transform.position = pos;

            block1 = block2;
            block2 = block3;
            block3 = block4;
            block4 = rb;
        }
    }

    void SetStartBlocks()
    {
        // Random.Range with ints excludes the upper bound, so every index is possible.
        block1 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        block2 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        while (block1 == block2 || (block1.crossRoad && block2.crossRoad))
        {
            block2 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        }
        block3 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        while (block1 == block3 || block2 == block3 || (block2.crossRoad && block3.crossRoad))
        {
            block3 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        }
        block4 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        while (block1 == block4 || block2 == block4 || block3 == block4 || (block3.crossRoad && block4.crossRoad))
        {
            block4 = roadBlocks[Random.Range(0, roadBlocks.Length)];
        }

        block1.transform.position = Vector3.zero;
        Vector3 pos = Vector3.zero;
        pos.x = block1.GetSize()/2 + block2.GetSize()/2;
        block2.transform.position = pos;
        pos.x += block2.GetSize() / 2 + block3.GetSize() / 2;
        block3.transform.position = pos;
        pos.x += (block3.GetSize() + block4.GetSize())/2;
        block4.transform.position = pos;
    }
}
