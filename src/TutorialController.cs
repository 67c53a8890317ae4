/*
 * Runs a tutorial for the saved control scheme before a race, as a small state machine driven from
 * Update. StartTutorial asks ShowTutorial whether the saved acceleration and steering pair still
 * lacks its completion flag in PlayerPrefs. If it does, the tutorial stops the player's turning
 * and auto acceleration, disables the input colliders and sets showHint. Each frame, Update picks
 * a step from hintIndex, accelerationMode and steeringMode. A Show method enables one control,
 * makes it pulse and places the hint, then the matching Wait method is polled until the player
 * uses that control. The last step calls EndTutorial, which hides the hints, re-enables input,
 * starts the game and records the flag so that scheme is not taught again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class TutorialController : MonoBehaviour {
    /// <summary>
    /// showHint asks Update to set up the current step and wait makes Update poll for input. none
    /// idles, both while a Show coroutine is still pending and after the tutorial ends.
    /// </summary>
    public enum TutorialMode
    {
        none, showHint, wait
    }

    //The before state of the tutorial
    public static bool tutorialOn;
    /// <summary>
    /// Moves showHint to none as Update starts a step, then to wait once the Show method finishes,
    /// then back to showHint when a Wait method advances; EndTutorial returns it to none.
    /// </summary>
    TutorialMode tutorialMode;

    /// <summary>
    /// These are the tutorial's own objects, used for pulsing and hint placement, while colliders
    /// and presses are read from the matching GameInterface.instance buttons.
    /// </summary>
    public GameObject throttleButton;
    public GameObject brakeButton;
    public GameObject leftArrowButton;
    public GameObject rightArrowButton;
    public GameObject bigButtonBrakeLeft;
    public GameObject bigButtonBrakeRight;
    public GameObject finger;
    public GameObject tiltHint;
    public GameObject hint;
    public GameObject secondHint;
    public GameObject tutorialInformation;
    public GameObject tutorialInfoBottomText;
    public TextMesh tutorialText;
    public TextMesh secondTutorialText;
    public TextMesh tutorialInfoTopText;
    /// <summary>
    /// Step counter whose meaning depends on accelerationMode: with 1 the steps are throttle,
    /// brake, steering, right arrow, otherwise brake, steering, right arrow.
    /// </summary>
    int hintIndex;
    /// <summary>
    /// Copied in StartTutorial after ShowTutorial has returned true, which happens only for
    /// acceleration 0 or 1 with steering 0 to 2; Update tests only for 1.
    /// </summary>
    int accelerationMode;
    int steeringMode;
    /// <summary>
    /// Static gate that stays false until ShowTutorial first runs, and until then Update does
    /// nothing; Awake clears it so each new controller repeats that check.
    /// </summary>
    public static bool steeringChosen;

    /// <summary>
    /// Handed back to the player's autoAcceleration by a finished EndTutorial; StartTutorial sets
    /// it true only when the saved acceleration is 0.
    /// </summary>
    private bool wasAutoAccelerating = true;
    /// <summary>
    /// Y lifts a hint above a button's top edge; X shifts it sideways, to the right for brake and
    /// left arrow and to the left for the right arrow.
    /// </summary>
    float hintOffsetY = 100f;
    float hintOffsetX = 50f;

    void Awake()
    {
        steeringChosen = false;
    }

    void OnEnable()
    {
        // Deactivating stops a Show coroutine before it sets wait, so the step is shown again.
        if (tutorialOn && tutorialMode == TutorialMode.none)
            tutorialMode = TutorialMode.showHint;
    }

    void OnDestroy()
    {
        //Stop starting
        if (tutorialOn)
        {
            // Destroying this mid-tutorial only hides the hints and clears the tutorial state; the
            // scheme stays untaught.
            EndTutorial(false);
        }
    }

    /// <summary>
    /// Decides whether the saved scheme still needs its tutorial, with side effects either way: it
    /// opens the steeringChosen gate, may open the control picker and, when returning false past
    /// the daily race check, releases the race.
    /// </summary>
    public static bool ShowTutorial()
    {
        //Show tutorial based on the new oprions
        //But only once
        
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            // Daily races return before gameReady and blockTurning are touched.
            return false;
        }

        if (Global.RacesPlayed == 1 && !steeringChosen)
        {
            // On the first race the control picker opens once; the tutorial goes on with the saved scheme.
            steeringChosen = true;
            GameInterface.instance.paneControllsSelect.SetActive(true);
        }
        else
        {
            // Later races skip the picker but still open the gate Update waits on.
            steeringChosen = true;
        }
        
        // Both preferences default to 0, so a player with no saved choice gets the
        // tutorialAutoTilt check.
        int acceleration = PlayerPrefs.GetInt("acceleration", 0);
        int steering = PlayerPrefs.GetInt("steering", 0);

        // One flag key per acceleration and steering pair; each must match the key EndTutorial
        // writes for the same pair, or the tutorial repeats or never shows. A pair whose flag is
        // 1, or outside these six, falls through to the release below.
        if (acceleration == 0 && steering == 0)
        {
            if (PlayerPrefs.GetInt("tutorialAutoTilt", 0) == 0)
            {
                return true;
            }
            
        }
        else if (acceleration == 0 && steering == 1)
        {
            if (PlayerPrefs.GetInt("tutorialAutoButtons", 0) == 0)
            {
                return true;
            }
        }
        else if (acceleration == 0 && steering == 2)
        {
            if (PlayerPrefs.GetInt("tutorialAutoSwipe", 0) == 0)
            {
                return true;
            }
        }
        else if (acceleration == 1 && steering == 0)
        {
            if (PlayerPrefs.GetInt("tutorialNormalTilt", 0) == 0)
            {
                return true;
            }
        }
        else if (acceleration == 1 && steering == 1)
        {
            if (PlayerPrefs.GetInt("tutorialNormalButtons", 0) == 0)
            {
                return true;
            }

        }
        else if (acceleration == 1 && steering == 2)
        {
            if (PlayerPrefs.GetInt("tutorialNormalSwipe", 0) == 0)
            {
                return true;
            }
        }

        // Reached when no tutorial runs, so the race is marked ready and turning unblocked here
        // rather than by EndTutorial.
        GameController.instance.gameReady = true;
        GameController.instance.blockTurning = false;

        return false;
    }

    public void StartTutorial()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            return;
        }

        //Enter the tutorial state
        Multiplayer.tutorialOn = true;
        // Raised before ShowTutorial runs, so both are set whether or not a tutorial follows.
        Multiplayer.pause = true;

        // On a false return ShowTutorial has already set gameReady and unblocked turning.
        if (!ShowTutorial())
        {
            return;
        }

        // Stays false until a finished EndTutorial calls StartGame.
        GameController.instance.gameReady = false;
        //First tutorial hint
        hintIndex = 0;
        accelerationMode = PlayerPrefs.GetInt("acceleration", 0);

        // We disable auto player acceleration for the whole tutorial. We'll later restore
        // the value this player has before tutorial
        wasAutoAccelerating = accelerationMode == 0;
        GameController.instance.playerObj.autoAcceleration = false;

        steeringMode = PlayerPrefs.GetInt("steering", 0);
        //Set the alpha
        SetAlpha(1.0f);
        //All buttons are disabled
        EnableButtons(false);
        //Block the turning
        GameController.instance.playerObj.turnValue = 0.0f;
        // Turning stays blocked through the button steps; Update releases it only while the
        // steering step is being awaited.
        GameController.instance.blockTurning = true;
        //Start the tutorial
        tutorialOn = true;
        // Update picks this up on its next frame, provided steeringChosen is set, the game is not
        // paused and the race is not a daily race.
        tutorialMode = TutorialMode.showHint;
    }

	IEnumerator WaitForInterface()
	{
		while (!GameInterface.instance.isInterfaceReady)
			yield return null;

		tutorialOn = true;
		tutorialMode = TutorialMode.showHint;
	}


    /// <summary>
    /// Toggles every on-screen control's collider and the swipe input together; does nothing while
    /// GameInterface.instance is null.
    /// </summary>
    public void EnableButtons(bool value)
    {
		if (GameInterface.instance == null)
		{
			return;
		}

        //Buttons
        GameInterface.instance.throttleButton.GetComponent<BoxCollider>().enabled = value;
        GameInterface.instance.brakeButton.GetComponent<BoxCollider>().enabled = value;
        GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>().enabled = value;
        GameInterface.instance.leftArrow.GetComponent<BoxCollider>().enabled = value;
        GameInterface.instance.rightArrow.GetComponent<BoxCollider>().enabled = value;
        //Swipe
        GameInterface.instance.swipe.GetComponent<SwipeController>().enable = value;
        if (value)
        {
            // On enabling, the tutorial's pulsing copies are stopped so no button keeps animating
            // after EndTutorial.
            if (throttleButton.GetComponent<Pulsing>() != null)
                throttleButton.GetComponent<Pulsing>().enabled = false;

            if (brakeButton.GetComponent<Pulsing>() != null)
                brakeButton.GetComponent<Pulsing>().enabled = false;

            if (bigButtonBrakeRight.GetComponent<Pulsing>() != null)
                bigButtonBrakeRight.GetComponent<Pulsing>().enabled = false;

            if (leftArrowButton.GetComponent<Pulsing>() != null)
                leftArrowButton.GetComponent<Pulsing>().enabled = false;

            if (rightArrowButton.GetComponent<Pulsing>() != null)
                rightArrowButton.GetComponent<Pulsing>().enabled = false;
        }
    }

    void SetAlpha(float alpha)
    {
    }

    /// <summary>
    /// Shared exit for the last step of each sequence and for OnDestroy; everything before the
    /// finished check runs on both paths, so hints are hidden and input restored either way.
    /// </summary>
    public void EndTutorial(bool finished = true)
    {
        Multiplayer.tutorialOn = false;
        hint.SetActive(false);
        secondHint.SetActive(false);
        tiltHint.SetActive(false);
        secondHint.SetActive(false);
        bigButtonBrakeLeft.SetActive(false);
        bigButtonBrakeRight.SetActive(false);
        finger.SetActive(false);
        tutorialInformation.SetActive(false);
        tutorialInfoBottomText.SetActive(false);
        tutorialOn = false;
        tutorialMode = TutorialMode.none;
        //Enable all buttons
        EnableButtons(true);

        // An unfinished tutorial returns here, so the game start, the saved flag and the player
        // settings below are skipped.
        if (!finished)
            return;

        SetAlpha(0.5f);
        //The race can start in the end of the tutorial

		if (GameController.instance != null)
		{
        	GameController.instance.StartGame();
		}

        //End of the tutorial - remember it for this control scheme
        if (accelerationMode == 0 && steeringMode == 0)
        {
            PlayerPrefs.SetInt("tutorialAutoTilt", 1);
        }
        else if (accelerationMode == 0 && steeringMode == 1)
        {
            PlayerPrefs.SetInt("tutorialAutoButtons", 1);
        }
        else if (accelerationMode == 0 && steeringMode == 2)
        {
            PlayerPrefs.SetInt("tutorialAutoSwipe", 1);
        }
        else if (accelerationMode == 1 && steeringMode == 0)
        {
            PlayerPrefs.SetInt("tutorialNormalTilt", 1);
        }
        else if (accelerationMode == 1 && steeringMode == 1)
        {
            PlayerPrefs.SetInt("tutorialNormalButtons", 1);
        }
        else if (accelerationMode == 1 && steeringMode == 2)
        {
            PlayerPrefs.SetInt("tutorialNormalSwipe", 1);
        }

        // The player's own acceleration setting comes back only after a finished tutorial.
        GameController.instance.playerObj.autoAcceleration = wasAutoAccelerating;
        GameController.instance.SetStartPosition();
        GameController.instance.blockTurning = false;
    }

    //throttle button
    
    void ShowAcceleration()
    {
        // Started by name, so StopCoroutine with the same string can cancel it.
        StartCoroutine("ShowingAcceleration");
    }

    IEnumerator ShowingAcceleration()
    {
        // Setup runs a frame later. Until wait is set, Update stays in none.
        yield return null;
        //Enable throtle button
        GameInterface.instance.throttleButton.GetComponent<BoxCollider>().enabled = true;
        //Make it pulse
        Pulsing pulsing = throttleButton.GetComponent<Pulsing>() != null ? throttleButton.GetComponent<Pulsing>() : throttleButton.gameObject.AddComponent<Pulsing>();
        pulsing.enabled = true;
        pulsing.sizeMultiplier = 1.5f;
        //Position the hint
        Vector3 hintPos = throttleButton.transform.position;
        // Example: a throttle at (300, 100) with a renderer 80 tall puts the hint at (250, 240),
        // 50 to the left, then half the height plus hintOffsetY above the centre.
        hintPos.x -= 50.0f;
        //placing a hint on the height of the buttons
        hintPos.y += throttleButton.GetComponent<Renderer>().bounds.size.y / 2.0f + hintOffsetY;
        hint.transform.position = hintPos;
        //Set the text
        tutorialText.text = Translations.Get("tutorial_acc");
        //Wait for the player to click on the button
        tutorialMode = TutorialMode.wait;
    }

    void WaitAcceleration()
    {
        // Polled every frame while in wait; the first frame the throttle reads pressed advances to
        // the brake step.
        if (GameInterface.instance.throttleButton.isPressed)
        {
            //Set the next hint
            hintIndex += 1;
            // Snaps back to the resting size before the pulse stops, so the button is not left at
            // an enlarged scale mid-animation.
            throttleButton.transform.localScale = throttleButton.GetComponent<Pulsing>().minSize;
            throttleButton.gameObject.GetComponent<Pulsing>().enabled = false;
            tutorialInformation.SetActive(false);
            tutorialMode = TutorialMode.showHint;
        }
    }

    //Brake button
    void ShowBrake()
    {
        StartCoroutine("ShowingBrake");
    }

    IEnumerator ShowingBrake()
    {
        // Unlike the other setup coroutines this waits for the interface to report ready, which
        // also covers the auto sequence, where the brake is shown straight after StartTutorial.
        while (!GameInterface.instance.isInterfaceReady)
            yield return null;

        //Enable brake button
        GameInterface.instance.brakeButton.GetComponent<BoxCollider>().enabled = true;
		//Make it pulse
		Pulsing pulsing = brakeButton.GetComponent<Pulsing>() != null ? brakeButton.GetComponent<Pulsing>() : brakeButton.gameObject.AddComponent<Pulsing>();
		pulsing.enabled = true;
		pulsing.sizeMultiplier = 1.5f;
        //Position the hint
        Vector3 hintPos = brakeButton.transform.position;
        hintPos.y += brakeButton.GetComponent<Renderer>().bounds.size.y / 2.0f + hintOffsetY;
        hintPos.x += hintOffsetX;
        hint.transform.position = hintPos;
        //Set the text
        tutorialText.text = Translations.Get("tutorial_slowDown");
        //Wait for the player to click on the button
        tutorialMode = TutorialMode.wait;
    }

    void WaitBrake()
    {
        if (GameInterface.instance.brakeButton.isPressed)
        {
            //Set the next hint
            hintIndex += 1;
            brakeButton.transform.localScale = brakeButton.GetComponent<Pulsing>().minSize;
            brakeButton.gameObject.GetComponent<Pulsing>().enabled = false;
            tutorialMode = TutorialMode.showHint;
        }
    }

    //btn_bigBrake_right
    void ShowBigBrake()
    {
        StartCoroutine("ShowingBigBrake");
    }

    /// <summary>
    /// Both big brake images are switched on here; WaitBigBrake or EndTutorial hides them again.
    /// </summary>
    IEnumerator ShowingBigBrake()
    {
        yield return null;

        //Enable big brake button
        GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>().enabled = true;
        bigButtonBrakeRight.SetActive(true);
        //Make it pulse
        Pulsing pulsing = bigButtonBrakeRight.GetComponent<Pulsing>() != null ? bigButtonBrakeRight.GetComponent<Pulsing>() : bigButtonBrakeRight.AddComponent<Pulsing>();
        pulsing.enabled = true;
        pulsing.sizeMultiplier = 1.5f;
        //Position the hint
        Vector3 hintPos = bigButtonBrakeRight.transform.position;
        hintPos.y += bigButtonBrakeRight.GetComponent<Renderer>().bounds.size.y / 2.0f + hintOffsetY;
        hint.transform.position = hintPos;
        //Set the text
        tutorialText.text = Translations.Get("tutorial_slowDown");

        // Skipped for swipe steering, where only the right-hand big brake and the main hint
        // appear.
        if (steeringMode != 2)
        {
            //Second hint
            secondHint.SetActive(true);
            bigButtonBrakeLeft.SetActive(true);
            //Make it pulse
            pulsing = bigButtonBrakeLeft.GetComponent<Pulsing>() != null ? bigButtonBrakeLeft.GetComponent<Pulsing>() : bigButtonBrakeLeft.AddComponent<Pulsing>();
            pulsing.enabled = true;
            pulsing.sizeMultiplier = 1.5f;
            //Position the hint
            Vector3 hintPos2 = bigButtonBrakeLeft.transform.position;
            hintPos2.y += bigButtonBrakeLeft.GetComponent<Renderer>().bounds.size.y / 2.0f + hintOffsetY;
            secondHint.transform.position = hintPos2;
            //Set the text
            secondTutorialText.text = Translations.Get("tutorial_slowDown");
        }
        //Wait for the player to click on the button
        tutorialMode = TutorialMode.wait;
    }

    void WaitBigBrake()
    {
        // A press hides both big brake images and the second hint before the steering step is
        // shown.
        if (GameInterface.instance.bigBrakeButton.isPressed)
        {
            //Set the next hint
            hintIndex += 1;
            bigButtonBrakeLeft.SetActive(false);
            bigButtonBrakeRight.SetActive(false);
            tutorialInformation.SetActive(false);
            secondHint.SetActive(false);

            tutorialMode = TutorialMode.showHint;
        }
    }

    //Tilt hint
    void ShowTilt()
    {
        //Hide other elements
        tutorialInformation.SetActive(false);
        // Runs synchronously, so wait is set in the same frame; the tilt hint replaces the main
        // hint Update had just turned on.
        hint.SetActive(false);
        tiltHint.SetActive(true);
        tutorialMode = TutorialMode.wait;
    }

    /// <summary>
    /// Example: a turnValue of -0.3 has magnitude 0.3, above 0.25, so a clear tilt either way ends
    /// the tutorial; tilt has no second step.
    /// </summary>
    void WaitTilt()
    {
        //Wait for the player to tilt
        if (Mathf.Abs(GameController.instance.playerObj.turnValue) > 0.25f)
        {
            EndTutorial();
            return;
        }
    }

    //Swipe
    void ShowSwipe()
    {
        StartCoroutine("ShowingSwipe");
    }

    IEnumerator ShowingSwipe()
    {
        yield return null;

        //Enable swipe
        GameInterface.instance.swipe.GetComponent<SwipeController>().enable = true;
        //Hide the tutorial information
        tutorialInformation.SetActive(false);
        //Position the hint
        Vector3 hintPos = GameInterface.instance.swipe.transform.position;
        //The button is too low, let's raise it`s height
        hintPos.y += 150.0f;
        hint.transform.position = hintPos;
        //Set the text
        tutorialText.text = Translations.Get("tutorial_swipe");
        //Show the moving finger
        Vector3 fingerPos = GameInterface.instance.swipe.transform.position;
        // Example: a swipe area at y = 200 puts the hint at 350 and the finger at 76; the finger
        // keeps its own z so its depth is unchanged.
        fingerPos.y -= 124.0f;
        fingerPos.z = finger.transform.position.z;
        finger.transform.position = fingerPos;
        finger.SetActive(true);
        //Wait for the player to swipe
        tutorialMode = TutorialMode.wait;
    }

    void WaitSwipe()
    {
        // A lower threshold than tilt's 0.25: any swipe moving turnValue beyond 0.15 either way
        // ends the tutorial.
        if (Mathf.Abs(GameController.instance.playerObj.turnValue) > 0.15f)
        {
            EndTutorial();
            return;
        }
    }

    //Left arrow hint
    void ShowLeftButton()
    {
        // Runs synchronously like ShowTilt; only the left arrow's collider is turned on, and the
        // right one waits for its own step.
        GameInterface.instance.leftArrow.GetComponent<BoxCollider>().enabled = true;
        //No need for the left button tutorial it;s sole purpose is for the touch screen
        tutorialInformation.SetActive(false);
        //Make it pulse
        Pulsing pulsing = leftArrowButton.GetComponent<Pulsing>() != null ? leftArrowButton.GetComponent<Pulsing>() : leftArrowButton.gameObject.AddComponent<Pulsing>();
        pulsing.enabled = true;
        // The arrows pulse larger than the 1.5 used for throttle and brakes.
        pulsing.sizeMultiplier = 2.0f;
        //Position the hint
        Vector3 hintPos = leftArrowButton.transform.position;
        hintPos.y += leftArrowButton.GetComponent<Renderer>().bounds.size.y / 2.0f + hintOffsetY;
        hintPos.x += hintOffsetX;
        hint.transform.position = hintPos;
        //Set the text
        tutorialText.text = Translations.Get("tutorial_turnLeft");
        //Wait for the player to turn left
        tutorialMode = TutorialMode.wait;
    }

    void WaitLeftButton()
    {
        // Advances to the right arrow step; the buttons scheme is the only steering path with a
        // second step.
        if (GameInterface.instance.leftArrow.GetComponent<TurnButton>().buttonPressed == true)
        {
            //Set the next hint
            hintIndex += 1;
            leftArrowButton.transform.localScale = leftArrowButton.GetComponent<Pulsing>().minSize;
            leftArrowButton.gameObject.GetComponent<Pulsing>().enabled = false;

            tutorialMode = TutorialMode.showHint;
        }
    }

    //Right arrow hint
    void ShowRightButton()
    {
        GameInterface.instance.rightArrow.GetComponent<BoxCollider>().enabled = true;
        //Make it pulse
        Pulsing pulsing = rightArrowButton.GetComponent<Pulsing>() != null ? rightArrowButton.GetComponent<Pulsing>() : rightArrowButton.gameObject.AddComponent<Pulsing>();
        pulsing.enabled = true;
        pulsing.sizeMultiplier = 2.0f;
        //Position the hint
        Vector3 hintPos = rightArrowButton.transform.position;
        hintPos.y += rightArrowButton.GetComponent<Renderer>().bounds.size.y / 2.0f + hintOffsetY;
        hintPos.x -= hintOffsetX;
        hint.transform.position = hintPos;
        //Set the text
        tutorialText.text = Translations.Get("tutorial_turnRight");
        //Wait for the player to turn right
        tutorialMode = TutorialMode.wait;
    }

    void WaitRightButton()
    {
        // Last step of the buttons scheme: it ends the tutorial directly instead of advancing
        // hintIndex.
        if (GameInterface.instance.rightArrow.GetComponent<TurnButton>().buttonPressed == true)
        {
            rightArrowButton.transform.localScale = rightArrowButton.GetComponent<Pulsing>().minSize;
            rightArrowButton.gameObject.GetComponent<Pulsing>().enabled = false;

            EndTutorial();
            return;
        }
    }
    
    //Main proccess
    void Update()
    {
        // Paused, pre-picker and daily race frames skip both setup and polling, so no step can
        // complete while paused.
        if (GameController.instance.isPaused)
            return;

        if (!steeringChosen)
            return;
        
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            return;
        }

        //Tutorial
        if (tutorialMode == TutorialMode.showHint)
        {
           
            // Each step is set up once: none holds until its Show sets wait.
            tutorialMode = TutorialMode.none;
            // The main hint is turned on for every step; ShowTilt hides it again at once.
            hint.SetActive(true);
            // Manual sequence: throttle, brake, steering, then right arrow for the buttons scheme.
            if (accelerationMode == 1)
            {
                if (hintIndex == 0)
                {
                    ShowAcceleration();
                }
                else if (hintIndex == 1)
                {
                    ShowBrake();
                }
                else if (hintIndex == 2)
                {
                    if (steeringMode == 0)
                    {
                        ShowTilt();
                    }
                    else if (steeringMode == 1)
                    {
                        ShowLeftButton();
                    }
                    else if (steeringMode == 2)
                    {
                        ShowSwipe();
                    }
                }
                else if (hintIndex == 3)
                {
                    ShowRightButton();
                }
            }
            else
            {
                // The auto sequence has no throttle step: buttons steering starts with the big
                // brake, the other schemes with the normal brake.
                if (hintIndex == 0)
                {
                    if (steeringMode == 1)
                    {
                        ShowBigBrake();
                    }
                    else
                    {
                        ShowBrake();
                    }
                }
                else if (hintIndex == 1)
                {
                    if (steeringMode == 0)
                    {
                        ShowTilt();
                    }
                    else if (steeringMode == 1)
                    {
                        ShowLeftButton();
                    }
                    else if (steeringMode == 2)
                    {
                        ShowSwipe();
                    }
                }
                else if (hintIndex == 2)
                {
                    ShowRightButton();
                }
            }
        }
        else if (tutorialMode == TutorialMode.wait)
        {
            if (accelerationMode == 1)
            {
                if (hintIndex == 0)
                {
                    WaitAcceleration();
                }
                else if (hintIndex == 1)
                {
                    WaitBrake();
                }
                else if (hintIndex == 2)
                {
                    //The steering step - unblock the turning
                    GameController.instance.blockTurning = false;
                    // Turning is unblocked every frame of this step, so tilt and swipe can move
                    // turnValue to the thresholds their Wait methods test.
                    if (steeringMode == 0)
                    {
                        WaitTilt();
                    }
                    else if (steeringMode == 1)
                    {
                        WaitLeftButton();
                    }
                    else if (steeringMode == 2)
                    {
                        WaitSwipe();
                    }
                }
                else if (hintIndex == 3)
                {
                    // Reached only after WaitLeftButton, since tilt and swipe end the tutorial at
                    // index 2.
                    WaitRightButton();
                }
            }
            else
            {
                if (hintIndex == 0)
                {
                    if (steeringMode == 1)
                    {
                        WaitBigBrake();
                    }
                    else
                    {
                        WaitBrake();
                    }
                }
                else if (hintIndex == 1)
                {
                    //The steering step - unblock the turning
                    GameController.instance.blockTurning = false;
                    if (steeringMode == 0)
                    {
                        WaitTilt();
                    }
                    else if (steeringMode == 1)
                    {
                        WaitLeftButton();
                    }
                    else if (steeringMode == 2)
                    {
                        WaitSwipe();
                    }
                }
                else if (hintIndex == 2)
                {
                    // Index 2 here follows only the left arrow step, since the other schemes end
                    // the tutorial at index 1.
                    WaitRightButton();
                }
            }                       
        }
    }
}
