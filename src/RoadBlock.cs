/*
 * A road segment that, on a Player-tagged trigger entry, asks RoadGenerator to recycle segments
 * once until ResetSwitching re-arms it.
 */
using UnityEngine;

public class RoadBlock : MonoBehaviour {

    public RoadGenerator roadGenerator;
    public Renderer road;
    public bool crossRoad;
    bool switching = false;

    public float GetSize()
    {
        // Width along world X from the renderer bounds.
        return road.bounds.max.x - road.bounds.min.x;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Contains("Player") && !switching)
        {
            roadGenerator.SwitchRoadBlocks(this);
            switching = true;
        }
    }

    public void ResetSwitching()
    {
        switching = false;
    }

}
