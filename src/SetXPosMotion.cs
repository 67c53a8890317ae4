/*
 * During online races, keeps a second transform's x on this object's x and reports race progress
 * to the distance line. Start aligns the two, then records the starting x and the distance from it
 * to the right marker. Each FixedUpdate copies x again, skipping NaN positions. It then sends the
 * fraction of that distance covered, scaled by the progress object's x scale.
 */
using UnityEngine;

public class SetXPosMotion : MonoBehaviour {

    [SerializeField]
    Transform posToChange;
    [SerializeField]
    GameObject procentObject;
    float accelerationTime = 0;
    float lastPosX = 0;
    float max;
    float procent;
    float startPosX;
    // Use this for initialization
    void Start () {
        // && binds tighter than ||, so the daily update switch overrides only the mode test: with
        // no online session, setup is always skipped.
        if (Multiplayer.online == null || (!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate)
            return;
        lastPosX = transform.position.x;
        accelerationTime = 0;
        lastPosX = posToChange.position.x;

        Vector3 newPos = posToChange.position;
        newPos.x = transform.position.x;
        posToChange.position = newPos;
        // The transform was just moved to this object's x, so max is the full distance from the
        // start to the right marker and serves as the progress divisor.
        max = DistancePoint(StageController.s_DistanceMultiplayerController._Right.position.x, posToChange.transform.position.x);
        startPosX = transform.position.x;
    }
	
	// Update is called once per frame
    void FixedUpdate()
    {
        if (Multiplayer.Instance == null)
            return;

        if (Multiplayer.online == null || (!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate || Multiplayer.online.stop)
            return;
        // Paused or tutorial states stop the update only in synchronous multiplayer.
        if (GameController.instance.isPaused || Multiplayer.pause || Multiplayer.tutorialOn)
        {
            if (!Multiplayer.multiplayerAsynchronous)
                return;
        }
        // lastPosX holds the synced x from before the previous copy, which is this object's
        // earlier x, so accelerationTime counts continuous movement and resets when standing
        // still.
        if (lastPosX == transform.position.x)
            accelerationTime = 0;
        else
            accelerationTime += Time.fixedDeltaTime;

        lastPosX = posToChange.position.x;
        Vector3 newPos = posToChange.position;
        newPos.x = transform.position.x;

        if (!float.IsNaN(newPos.x)&& !float.IsNaN(newPos.y)&& !float.IsNaN(newPos.z))
            posToChange.position = newPos;


        if (StageDistanceMultiplayerLine.Instance != null && Multiplayer.online != null && Multiplayer.online.isMultiplayerReady())
        {
            // Example: start 0, max 100, synced x 25, progress scale 0.8 gives 0.25 * 0.8 = 0.2.
            StageDistanceMultiplayerLine.Instance.setOnlineProgress((posToChange.position.x - startPosX) / max * procentObject.transform.localScale.x);
        }
    }
    /// <summary>
    /// Returns the absolute difference of the two x values.
    /// </summary>
    public float DistancePoint(float x1, float x2)
    {
        return Vector3.Distance(new Vector3(x1, 0, 0), new Vector3(x2, 0, 0));
    }
}
