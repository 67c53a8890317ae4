/*
 * Drives one AI traffic car. A check that repeats every 0.1 s casts rays across the lanes in
 * GameController.instance.tracks and picks an action: change lane, brake, accelerate or hold.
 * Update then applies that action each frame. For a lane change it steers through turnValue until
 * the car reaches newPositionZ, and only then updates trackIndex. Update also runs the black-out
 * fade and jumps, and destroys the car once it falls behind the player. RemoveCar, SlowDown and
 * BlackOut mark the car as removing, which keeps it braking for the rest of its life, and every
 * destruction is reported to GameController.instance.
 */
using UnityEngine;

public class TrafficCar : CarController
{
    /// <summary>
    /// Index into GameController.instance.tracks; Update changes it only when a lane change
    /// completes.
    /// </summary>
    public int trackIndex; //in which track it is going
    public float acceleration;
    public float breakPower;
    public GameObject stopLight;
    public GameObject shadowFront;
    public GameObject shadowBack;
    public GameObject frontLight;
    /// <summary>
    /// Turn-signal objects. ToggleDirectionLight flashes one side, ToggleEmergencyLights flashes
    /// both, and CheckOverTakeing switches all of them off whenever it chooses no lane change.
    /// </summary>
    public GameObject[] directionLightLeft;
    public GameObject[] directionLightRight;
    /// <summary>
    /// Body renderers recolored by the black-out fade and given the night reflection value by
    /// SetNightReflect.
    /// </summary>
    public Renderer[] carBodys;
    public float nightReflect;

    /// <summary>
    /// Side of the current lane change relative to the driving direction: a forward car going left
    /// moves to trackIndex - 1, while a backward car going left moves to trackIndex + 1.
    /// </summary>
    ChangeTrackType changingTrack;
    /// <summary>
    /// Action that Update applies each frame; CheckOverTakeing rewrites it every 0.1 s unless a
    /// lane change or a removal is in progress.
    /// </summary>
    CarActionType carActionType;
    /// <summary>
    /// Target z for the current lane change: the center of the destination lane.
    /// </summary>
    [System.NonSerialized]
    float newPositionZ;
    float newVelocity;
    /// <summary>
    /// Set by RemoveCar, SlowDown and BlackOut. Once true, CheckOverTakeing returns at once and
    /// RemoveCar does nothing, so the car stays in slowDown until it is destroyed.
    /// </summary>
    bool carRemoving;
    /// <summary>
    /// Set when a lane change completes, so that Update eases turnValue back to 0.
    /// </summary>
    bool turnBackTo0;
    /// <summary>
    /// One-shot request from TryChangeTrack; the next check honors it even with no slower car
    /// ahead, and clears it at its end.
    /// </summary>
    bool changeTrack;
    bool show = true;
    /// <summary>
    /// Seconds since spawn. Collisions within the first 2 s destroy the car at once instead of
    /// running the removal sequence.
    /// </summary>
    float timeLife;
    //Black Out
    bool blackOut;
    /// <summary>
    /// Elapsed time of the black-out fade, which lasts blackOutLength seconds.
    /// </summary>
    float blackOutTime;
    float blackOutLength=0.3f;

    //Jump
    bool jumping;
    /// <summary>
    /// Vertical speed of a jump; Update reduces it by 10 per second.
    /// </summary>
    float currentJumpSpeed;

    public enum CarActionType
    {
        none,
        changeTrack,
        slowDown,
        acceleraion
    }

    public enum ChangeTrackType
    {
        none,
        left,
        right
    }

    /// <summary>
    /// Ignored while a lane change is already running. Otherwise the next check tries a lane change
    /// even if nothing slower is ahead.
    /// </summary>
    public void TryChangeTrack()
    {
        if (carActionType != CarActionType.changeTrack)
            changeTrack = true;
    }

    /// <summary>
    /// Each car gets 80 to 100 percent of the configured maxSpeed and starts already at that speed;
    /// e.g. 20 becomes a value between 16 and 20.
    /// </summary>
    void Awake()
    {
        maxSpeed *= Random.Range(0.8f, 1);
        currentSpeed = maxSpeed;
    }

    void Start()
    {
        // Only one of the two shadow objects is active, chosen by driving direction.
        shadowFront.SetActive(!backward);
        shadowBack.SetActive(backward);

        // Headlights are on only in the night_city scene.
        if (Global.sceneType == Global.SceneType.night_city)
            frontLight.SetActive(true);
        else
            frontLight.SetActive(false);
        // Starts the lane and speed decision loop at once and repeats it every 0.1 s for the car's
        // whole life.
        InvokeRepeating("CheckOverTakeing", 0, 0.1f);
    }

    void OnDestroy()
    {
        // Runs for every destruction, whether it comes from RemoveCar, a collision or the car
        // passing behind the player.
        GameController.instance.CarDestroyed();
    }

    /// <summary>
    /// Disables the collider so a removed car stops colliding, stops the emergency flashing and
    /// flips every child object on or off. It reschedules itself every 0.2 s, so the blinking lasts
    /// until the object is destroyed.
    /// </summary>
    void Blink()
    {
        carCollider.enabled = false;
        CancelInvoke("ToggleEmergencyLights");
        show = !show;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(show);
        }
        Invoke("Blink", 0.2f);
    }

    public void SlowDown()
    {
        carRemoving = true;
        carActionType = CarActionType.slowDown;
    }

    /// <summary>
    /// Same as SlowDown, but also starts the body fade that Update handles.
    /// </summary>
    public void BlackOut()
    {
        blackOut = true;
        carRemoving = true;
        carActionType = CarActionType.slowDown;
    }

    /// <summary>
    /// Gives the car an upward speed that Update integrates until the car lands back at y = 0.
    /// </summary>
    public void Jump(float startSpeed)
    {
        jumping = true;
        currentJumpSpeed = startSpeed;
    }

    /// <summary>
    /// Runs at most once per car. It brakes, can play the collision and horn sounds, flashes both
    /// signal sides every 0.2 s, starts Blink after 0.75 s and destroys the object after 2 s.
    /// SlowDown and BlackOut also set carRemoving, so a car already slowing for either of them
    /// never gets this sequence.
    /// </summary>
    public void RemoveCar(bool playSound)
    {
        if (!carRemoving)
        {
            carRemoving = true;
            carActionType = CarActionType.slowDown;
            if (playSound)
            {
                SoundManager.instance.PlayCollisionSound();
                SoundManager.instance.PlayDoubleHornSound();
            }
            InvokeRepeating("ToggleEmergencyLights", 0, 0.2f);
            Invoke("Blink", 0.75f);
            Destroy(gameObject, 2);
        }
    }

    /// <summary>
    /// Chooses the next action. A lane change is considered only when TryChangeTrack asked for one,
    /// or when a TrafficCar within 20 units ahead is slower and not changing lanes itself. The lane
    /// at trackIndex - 1 is tried first, then trackIndex + 1. A lane qualifies only if it exists,
    /// has the same backward flag as this car, and no probe below finds a blocking car. If neither
    /// lane qualifies, the signals go off and the car brakes behind a slower car or accelerates
    /// toward maxSpeed.
    /// </summary>
    public void CheckOverTakeing()
    {
        if (carActionType == CarActionType.changeTrack || carRemoving)
            return;
        bool checkDirection = true;
        // Every ray starts at the collider center at a fixed height of 0.3. Unity raycasts do not
        // report the collider the ray starts inside, so this car never detects itself.
        Vector3 pos = carCollider.bounds.center;
        pos.y = 0.3f;

        // Looks 20 units ahead in the driving direction: +x for forward cars, -x for backward
        // ones.
        CarController nextCar = CheckTrack(pos, !backward ? Vector3.right : Vector3.left,20);
        if (nextCar != null || changeTrack)
        {
            TrafficCar trafficCar = null;
            if (nextCar != null)
                trafficCar = nextCar.GetComponent<TrafficCar>();
            // && binds tighter than ||, so a pending request alone is enough. Otherwise the car
            // ahead must be a TrafficCar that is not changing lanes and is slower than this car.
            if (changeTrack || trafficCar != null && trafficCar.carActionType != CarActionType.changeTrack && currentSpeed > nextCar.currentSpeed)
            {

                // A TrafficCar up to 15 units behind blocks the left attempt if it is itself
                // changing left, and blocks the right attempt if it is changing right.
                CarController otherSide = CheckTrack(pos, !backward ? Vector3.left : Vector3.right,15);
                TrafficCar carBehind = null;
                if (otherSide != null)
                    carBehind = otherSide.GetComponent<TrafficCar>();
                //Change track
                if (trackIndex > 0 && GameController.instance.tracks[trackIndex - 1].backward == backward && 
                    (carBehind == null || carBehind.carActionType != CarActionType.changeTrack || carBehind.changingTrack!=ChangeTrackType.left))
                {
                    // Side ray of 10 units in +z toward lane trackIndex - 1. A car found there
                    // blocks the change when its center is closer than the distance to that lane's
                    // right edge plus the car's width; e.g. an edge 1.5 away and a width of 2
                    // block anything nearer than 3.5. A car farther away still blocks if it is
                    // changing right.
                    otherSide = CheckTrack(pos, Vector3.forward, 10);
                    if (otherSide != null)
                    {
						float otherWidth = otherSide.carCollider.bounds.size.x;
						float edgeDistance = Mathf.Abs(GameController.instance.tracks[trackIndex-1].GetRight() - pos.z);
						float otherDistance = Mathf.Abs(otherSide.transform.position.z - pos.z); 

						float minDistance = edgeDistance + otherWidth;

                        if (otherDistance < minDistance)
                            checkDirection = false;
                        else
                        {
                            TrafficCar trafCar = otherSide.GetComponent<TrafficCar>();
                            if (trafCar != null && trafCar.carActionType == CarActionType.changeTrack && trafCar.changingTrack==ChangeTrackType.right)
                                checkDirection = false;
                        }
                    }
                    //Check tracks
                    if (checkDirection)
                    {
                        // Probes the target lane at its right edge, center and left edge, 15 units
                        // ahead and 15 behind each point; a car found by any probe cancels the
                        // change.
                        Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex - 1].GetRight());
                        otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                        if (otherSide != null)
                            checkDirection = false;
                        if (checkDirection)
                        {
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                            if (otherSide != null)
                                checkDirection = false;
                        }

                    }
                    if (checkDirection)
                    {
                        Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex- 1].GetCenter());
                        otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                        if (otherSide != null)
                            checkDirection = false;
                        if (checkDirection)
                        {
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                            if (otherSide != null)
                                checkDirection = false;
                        }

                    }
                    if (checkDirection)
                    {
                        Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex - 1].GetLeft());
                        otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                        if (otherSide != null)
                            checkDirection = false;
                        if (checkDirection)
                        {
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                            if (otherSide != null)
                                checkDirection = false;
                        }

                    }

                    // Cars in lane trackIndex - 2 found ahead of or behind its center block the
                    // change only if they are changing right. This check runs only when that
                    // lane's direction matches the direction of this car's lane.
                    if (checkDirection && trackIndex > 1)
                    {
                        if (GameController.instance.tracks[trackIndex - 2].backward == GameController.instance.tracks[trackIndex].backward)
                        {
                            Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex - 2].GetCenter());
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                            if (otherSide != null)
                            {
                                TrafficCar trafCar = otherSide.GetComponent<TrafficCar>();
                                if (trafCar != null && trafCar.carActionType == CarActionType.changeTrack && trafCar.changingTrack == ChangeTrackType.right)
                                    checkDirection = false;
                            }
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                            if (otherSide != null)
                            {
                                TrafficCar trafCar = otherSide.GetComponent<TrafficCar>();
                                if (trafCar != null && trafCar.carActionType == CarActionType.changeTrack && trafCar.changingTrack == ChangeTrackType.right)
                                    checkDirection = false;
                            }
                        }
                    }
                }
                else
                    checkDirection = false;

                // The left attempt failed or was not allowed, so the same checks run for
                // trackIndex + 1, with a -z side ray and mirrored changingTrack values.
                if (!checkDirection)
                {
                    checkDirection = true;
                    if (trackIndex < GameController.instance.tracks.Length-1 && GameController.instance.tracks[trackIndex + 1].backward == backward && 
                        ( carBehind == null || carBehind.carActionType!=CarActionType.changeTrack  || carBehind.changingTrack!=ChangeTrackType.right))
                    {
                        otherSide = CheckTrack(pos, Vector3.back, 10);
                        if (otherSide != null)
                        {
                            
							float otherWidth = otherSide.carCollider.bounds.size.x;

							float edgeDistance = Mathf.Abs(GameController.instance.tracks[trackIndex+1].GetLeft() - pos.z);
							float otherDistance = Mathf.Abs(otherSide.transform.position.z - pos.z);

							float minDistance = edgeDistance + otherWidth;

                            if (otherDistance < minDistance)
                                checkDirection = false;
                            else
                            {
                                TrafficCar trafCar = otherSide.GetComponent<TrafficCar>();
                                if (trafCar != null && trafCar.carActionType == CarActionType.changeTrack && trafCar.changingTrack == ChangeTrackType.left)
                                    checkDirection = false;
                            }
                        }
                        //Check tracks
                        if (checkDirection)
                        {
                            Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex + 1].GetLeft());
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                            if (otherSide != null)
                                checkDirection = false;
                            if (checkDirection)
                            {
                                otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                                if (otherSide != null)
                                    checkDirection = false;
                            }

                        }
                        if (checkDirection)
                        {
                            Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex + 1].GetCenter());
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                            if (otherSide != null)
                                checkDirection = false;
                            if (checkDirection)
                            {
                                otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                                if (otherSide != null)
                                    checkDirection = false;
                            }

                        }
                        if (checkDirection)
                        {
                            Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex + 1].GetRight());
                            otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                            if (otherSide != null)
                                checkDirection = false;
                            if (checkDirection)
                            {
                                otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                                if (otherSide != null)
                                    checkDirection = false;
                            }

                        }
                        if (checkDirection && trackIndex < GameController.instance.tracks.Length - 2)
                        {
                            if (GameController.instance.tracks[trackIndex + 2].backward == GameController.instance.tracks[trackIndex].backward)
                            {
                                Vector3 posCheck = new Vector3(pos.x, pos.y, GameController.instance.tracks[trackIndex + 2].GetCenter());
                                otherSide = CheckTrack(posCheck, !backward ? Vector3.right : Vector3.left,15);
                                if (otherSide != null)
                                {
                                    TrafficCar trafCar = otherSide.GetComponent<TrafficCar>();
                                    if (trafCar != null && trafCar.carActionType == CarActionType.changeTrack && trafCar.changingTrack == ChangeTrackType.left)
                                        checkDirection = false;
                                }
                                otherSide = CheckTrack(posCheck, !backward ? Vector3.left : Vector3.right,15);
                                if (otherSide != null)
                                {
                                    TrafficCar trafCar = otherSide.GetComponent<TrafficCar>();
                                    if (trafCar != null && trafCar.carActionType == CarActionType.changeTrack && trafCar.changingTrack == ChangeTrackType.left)
                                        checkDirection = false;
                                }
                            }
                        }
                    }
                    else
                        checkDirection = false;
                    // Lane change to trackIndex + 1 accepted: that lane is on the right of a
                    // forward car and on the left of a backward one. The signal on that side
                    // flashes every 0.25 s.
                    if (checkDirection)
                    {
                        carActionType = CarActionType.changeTrack;
                        if (!backward)
                            changingTrack = ChangeTrackType.right;
                        else
                            changingTrack = ChangeTrackType.left;
                        newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                        InvokeRepeating("ToggleDirectionLight", 0, 0.25f);
                    }
                }
                else
                {
                    // Lane change to trackIndex - 1 accepted: that lane is on the left of a
                    // forward car and on the right of a backward one.
                    carActionType = CarActionType.changeTrack;
                    if (!backward)
                        changingTrack = ChangeTrackType.left;
                    else
                        changingTrack = ChangeTrackType.right;
                    newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                    InvokeRepeating("ToggleDirectionLight", 0, 0.25f);
                }
            }
            else
                checkDirection = false;
        }
        else
            checkDirection = false;
        // No lane change this tick: stop the signal loop and force every signal light off, so none
        // stays lit in mid-blink.
        if (!checkDirection)
        {
            CancelInvoke("ToggleDirectionLight");

            for (int i = 0; i < directionLightLeft.Length; i++)
            {
                directionLightLeft[i].SetActive(false);
            }
            for (int i = 0; i < directionLightRight.Length; i++)
            {
                directionLightRight[i].SetActive(false);
            }
            //Slow Down and accelerate
            if (nextCar != null && currentSpeed > nextCar.currentSpeed)
            {
                // Braking behind a slower car. Cancelling before invoking again restarts the 1 s
                // timer, so the stop light stays on while braking decisions repeat and goes off 1
                // s after the last one.
                carActionType = CarActionType.slowDown;
                stopLight.SetActive(true);
                CancelInvoke("TurnOffStopLight");
                Invoke("TurnOffStopLight", 1f);

                CancelInvoke("ResetCanAccelerate");
                Invoke("ResetCanAccelerate", 1f);
            }
            else if (currentSpeed < maxSpeed)
                carActionType = CarActionType.acceleraion;
            else
                carActionType = CarActionType.none;
        }
        // A TryChangeTrack request lasts for one check only, whether or not a lane change started.
        changeTrack = false;
    }

    /// <summary>
    /// Casts one ray of distance * Global.meter that can hit only this car's own layer, and returns
    /// the TrafficCar on the object it hits. A hit on an object without that component returns
    /// null, the same as no hit.
    /// </summary>
    CarController CheckTrack(Vector3 position, Vector3 direction,float distance=15)
    {
        Ray ray = new Ray(position, direction);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance*Global.meter,1<<gameObject.layer))
        {
            
            return hit.collider.gameObject.GetComponent<TrafficCar>();
        }
        return null;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only objects with this car's tag count. If either car is younger than 2 s, this car is
        // destroyed at once with no lights or sound; older cars get the silent removal sequence.
        if (collision.gameObject.tag == gameObject.tag)
        {
            if (timeLife < 2 || collision.gameObject.GetComponent<TrafficCar>().timeLife < 2)
                Destroy(gameObject);
            else
                RemoveCar(false);
        }
    }


    void Update()
    {
        timeLife += Time.deltaTime;
        if (blackOut)
        {
            // The fade runs over blackOutLength = 0.3 s and lowers each body color from 1 to 0.5
            // gray; at 0.15 s the brightness is 1 - 0.5 * 0.5 = 0.75. When time is up the color is
            // set to exactly 0.5 and the fade ends. Renderer.material gives each renderer its own
            // material copy, so only this car changes.
            blackOutTime += Time.deltaTime;
            if (blackOutTime >= blackOutLength)
            {
                blackOut = false;
                for (int i = 0; i < carBodys.Length; i++)
                {
                    carBodys[i].material.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
            else
            {
                float brightness = 1-(blackOutTime / blackOutLength)*0.5f;
                for (int i = 0; i < carBodys.Length; i++)
                {
                    carBodys[i].material.color = new Color(brightness, brightness, brightness);
                }
            }
        }

        if (jumping)
        {
            // The speed falls by 10 per second. The new height is the current y plus speed times
            // frame time, scaled by Global.meter. Reaching or passing 0 ends the jump and snaps y
            // to 0.
            currentJumpSpeed -= Time.deltaTime * 10;
            float height = transform.position.y + currentJumpSpeed * Time.deltaTime*Global.meter;
            if (height <= 0)
            {
                jumping = false;
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            }
            else
                transform.position = new Vector3(transform.position.x, height, transform.position.z);
        }

		if (GameController.instance.playerObj != null)
		{
			// Destroys the car once its largest x is more than 2.66 below the player's smallest x;
			// e.g. a player min x of 10 and a car max x of 7 give 10 - 7 - 2.66 = 0.34 > 0, so the
			// car is removed.
			Vector3 heroMinPos = GameController.instance.playerObj.carCollider.bounds.min;
			Vector3 carMaxPos = carCollider.bounds.max;

			float distanceBehindPlayer = heroMinPos.x - carMaxPos.x -2.66f;

			if (distanceBehindPlayer>0)
			{
                Destroy(gameObject);
			}
		}

        // During a lane change turnValue moves by 1 per second toward -1 (left) or +1 (right),
        // clamped to that range. The change completes once z comes within 0.133 of newPositionZ or
        // passes it; e.g. a forward car heading left to z 4 finishes as soon as z exceeds 3.867.
        // Then trackIndex moves one lane, z snaps to the target and turnValue starts easing back.
        if (carActionType == CarActionType.changeTrack)
        {
            if (!backward)
            {
                // Forward cars: left means increasing z and trackIndex - 1.
                if ((changingTrack == ChangeTrackType.left && transform.position.z + 0.133f > newPositionZ) ||
                    (changingTrack == ChangeTrackType.right && transform.position.z - 0.133f < newPositionZ))
                {
                    trackIndex += (changingTrack == ChangeTrackType.left ? -1 : 1);
                    carActionType = CarActionType.none;
                    transform.position = new Vector3(transform.position.x, transform.position.y, newPositionZ);
                    turnBackTo0 = true;
                }
                else
                {
                    turnValue += Time.deltaTime * (changingTrack == ChangeTrackType.left ? -1 : 1);
                    if(turnValue>1)
                        turnValue=1;
                    else if (turnValue < -1)
                        turnValue = -1;
                }
            }
            else
            {
                // Backward cars mirror this: left means decreasing z and trackIndex + 1.
                if ((changingTrack == ChangeTrackType.left && transform.position.z + 0.133f < newPositionZ) ||
                    (changingTrack == ChangeTrackType.right && transform.position.z - 0.133f > newPositionZ))
                {
                    trackIndex += (changingTrack == ChangeTrackType.left ? 1 : -1);
                    carActionType = CarActionType.none;
                    transform.position = new Vector3(transform.position.x, transform.position.y, newPositionZ);
                    turnBackTo0 = true;
                }
                else
                {
                    turnValue += Time.deltaTime * (changingTrack == ChangeTrackType.left ? -1 : 1);
                    if (turnValue > 1)
                        turnValue = 1;
                    else if (turnValue < -1)
                        turnValue = -1;
                }
            }
        }
        else if (carActionType == CarActionType.slowDown)
        {        
            // Braking is linear at breakPower per second and stops at 0. For a removing car it
            // continues until destruction.
            currentSpeed -= breakPower*Time.deltaTime;
            if (currentSpeed < 0)
                currentSpeed = 0;
        }
        else if (carActionType == CarActionType.acceleraion)
        {
            // Speed is not clamped here; the next 0.1 s check switches to none once currentSpeed
            // is no longer below maxSpeed.
            currentSpeed += acceleration*Time.deltaTime;
        }

        // After a lane change turnValue returns to 0 at 4 per second (e.g. from 1 in 0.25 s), and
        // the flag clears when it gets there.
        if (turnBackTo0)
        {
            if (turnValue>0)
            {
                turnValue -= Time.deltaTime *4;
                if (turnValue <= 0)
                {
                    turnValue = 0;
                    turnBackTo0 = false;
                }
            }
            else if(turnValue<0)
            {
                turnValue += Time.deltaTime *4;
                if (turnValue >= 0)
                {
                    turnValue = 0;
                    turnBackTo0 = false;
                }
            }
        }
    }

    /// <summary>
    /// Only lowers the cap. The check then stops choosing acceleration, but braking still needs a
    /// slower car ahead or a removal call.
    /// </summary>
    public void StopCar()
    {
        maxSpeed = 0;
    }

    void ToggleDirectionLight()
    {
        // No flashing while GameInterface.instance.counting is true, and only the side named by
        // changingTrack is toggled.
        if (GameInterface.instance.counting)
            return;
        if(changingTrack==ChangeTrackType.left)
        {
            for (int i = 0; i < directionLightLeft.Length; i++)
            {
                directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
            }
        }
        else if(changingTrack==ChangeTrackType.right)
        {
            for (int i = 0; i < directionLightRight.Length; i++)
            {
                directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
            }
        }
    }

    /// <summary>
    /// Flips both signal sides together every 0.2 s during RemoveCar's sequence, until Blink
    /// cancels it.
    /// </summary>
    void ToggleEmergencyLights()
    {
        for (int i = 0;i < directionLightLeft.Length;i++)
        {
            directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
        }
        for (int i = 0; i < directionLightRight.Length; i++)
        {
            directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
        }
    }

    void ResetCanAccelerate()
    {
    }

    void TurnOffStopLight()
    {
        stopLight.SetActive(false);
    }

    /// <summary>
    /// Sets the _ReflectMult property of each body material to nightReflect.
    /// </summary>
    public void SetNightReflect()
    {
        for (int i = 0; i < carBodys.Length; i++)
        {
            carBodys[i].material.SetFloat("_ReflectMult", nightReflect);
        }
    }

}
