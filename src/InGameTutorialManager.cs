/*
 * Runs the in-game tutorial as a state machine that alternates instruction screens with short
 * driving tasks. StartTutorial subscribes OnTutorialScreenDismissed to the screen's dismissal
 * event and activates Welcome. Each Activate method fills the screen, shows its pictures, forces
 * the tutorial screen, sets the state and clears playing and timer. A dismissal either chains to
 * the next Activate method or resumes driving. Update then routes each frame to the state's check,
 * which advances on success or re-activates an earlier state once a time limit runs out. The last
 * dismissal saves progress and leaves the race.
 */
using UnityEngine;

public class InGameTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Times are in seconds and are compared against timers that add up Time.deltaTime;
    /// DistanceDrivenToGoToDrift is in the same units as Track.TrackLength.
    /// </summary>
    public const float TimeNotDrivingToRestartWelcomeState = 15.0f;
    public const float DistanceDrivenToGoToDrift = 250.0f;
    public const float TimeDriftingToGoToNextState = 2.0f;
    public const float TimeNotBoostinToResetBoostInfo = 6.0f;
    public const float TimeAfterBoostToChangeState = 3.0f;
    public const float TimeWithNoPowerUpToReset = 8.0f;
    public const float TimeAfterPowerUpAcquisitionToChangeState = 1.0f;
    public const float TimeWithNoPowerUpUsedToReset = 6.0f;
    public const float TimeAfterPowerUpUseToChangeState = 1.0f;
    
    /// <summary>
    /// Current step; it selects both the per-frame check in Update and the handler in
    /// OnTutorialScreenDismissed, so both switches must list the same states.
    /// </summary>
    private InGameTutorialState state;
    private RaceManager raceManager;
    /// <summary>
    /// General seconds counter whose meaning depends on the state: slow-driving time in Steer,
    /// non-drifting time in Drift, and time before or after the task in the later states. Every
    /// Activate method zeroes it.
    /// </summary>
    private float timer;
    private Track track;
    /// <summary>
    /// False while an instruction screen is up; the per-frame checks return early until a dismissal
    /// handler sets it, so no timer runs while the player reads.
    /// </summary>
    private bool playing;
    private CameraManager camManager;
    private PickUpManager pickUpManager;
    private StartGrid startGrid;

    private bool initialized;

    private InGameTutorialScreen tutorialScreen;

    private Localization localization;

    /// <summary>
    /// Drift-only counter of seconds spent drifting, kept apart from timer so drift progress and
    /// idle time are measured side by side.
    /// </summary>
    private float driftingTimer;
    private bool boostUsed;
    private bool powerUpAcquired;
    private bool powerUpUsed;

    /// <summary>
    /// Listener volumes for screens and for play; Init replaces both with the user's sound setting
    /// and 10 percent of it, e.g. a setting of 0.8 gives 0.8 and 0.08.
    /// </summary>
    private float audioOffVolume = .1f;
    private float audioOnVolume = 1.0f;

    public InGameTutorialState State
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// Init here finds the scene managers; StartTutorial repeats the call only if it runs before
    /// Awake.
    /// </summary>
    void Awake()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;


        // Only the states with a driving task (Steer, Drift, Boost, PowerUpsAcquire, PowerUpsUse)
        // do work here; the screen-only states have empty updates because they advance only
        // through OnTutorialScreenDismissed.
        switch (state)
        {
            case InGameTutorialState.Welcome:
                UpdateWelcome(dt);
                break;

            case InGameTutorialState.ThrottleBrake:
                UpdateThrottleBrake(dt);
                break;

            case InGameTutorialState.Steer:
                UpdateSteer(dt);
                break;
                
            case InGameTutorialState.Drift:
                UpdateDrift(dt);
                break;

            case InGameTutorialState.BoostBar:
                UpdateBoostBar(dt);
                break;
            
            case InGameTutorialState.Boost:
                UpdateBoost(dt);
                break;

            case InGameTutorialState.PowerUpsAcquire:
                UpdatePowerUpsAqcuire(dt);
                break;

            case InGameTutorialState.PowerUpsInfo1:
                UpdatePowerUpsInfo1(dt);
                break;
            
            case InGameTutorialState.PowerUpsInfo2:
                UpdatePowerUpsInfo2(dt);
                break;

            case InGameTutorialState.PowerUpsUse:
                UpdatePowerUpsUse(dt);
                break;

            case InGameTutorialState.GoodBye:
                UpdateGoodBye(dt);
                break;

            default:
                DebugUtils.Assert(false, "Invalid state! " + state);
                break;
        }
    }


    // welcome state: Welcome!
    private void ActivateWelcomeState()
    {
        string title = localization.Get("Tutorial_Welcome_Title");
        string text = localization.Get("Tutorial_Welcome_Text_PC");
        
        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        raceManager.ForceTutorialScreen();

		// Puts the car back on the first grid slot at rest, which is also how the Steer timeout
		// restarts the tutorial from the start.
		ResetPlayerToInitialPosition(0.0f);

        // no screens here
        tutorialScreen.HideAllLabelsAndPics();

        // The lowered volume stays in effect through the ThrottleBrake and Steer screens, which do
        // not touch it, until SteerScreenDismissed raises it.
        AudioListener.volume = audioOffVolume;

        state = InGameTutorialState.Welcome;
        playing = false;
        timer = 0.0f;
    }

    private void WelcomeScreenDismissed()
    {
        ActivateThrottleBrakeState();
    }

    private void UpdateWelcome(float dt)
    {
    }


    // acceleration/brake state: Throttle and Brake
    private void ActivateThrottleBrakeState()
    {
        string title = localization.Get("Tutorial_ThrottleBrake_Title");
        string text  = localization.Get("Tutorial_ThrottleBrake_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;
        
        tutorialScreen.HideAllLabelsAndPics();

        // show arrows, R & L
        tutorialScreen.arrowsPic.enabled = true;
        tutorialScreen.leftTriggerPic.enabled = true;
        tutorialScreen.rightTriggerPic.enabled = true;

		raceManager.ForceTutorialScreen();

		state = InGameTutorialState.ThrottleBrake;
		playing = false;
		timer = 0.0f;
    }

    private void ThrottleBrakeScreenDismissed()
    {
        ActivateSteerState();
    }

    private void UpdateThrottleBrake(float dt)
    {
    }


    // steer state: Steer
    private void ActivateSteerState()
    {
        string title = localization.Get("Tutorial_Steer_Title");
        string text  = localization.Get("Tutorial_Steer_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        // show arrows
        tutorialScreen.arrowsPic.enabled = true;

        // show left stick
        tutorialScreen.leftStickPic.enabled = true;
        
		raceManager.ForceTutorialScreen();

		state = InGameTutorialState.Steer;
		playing = false;
		timer = 0.0f;
    }

    private void SteerScreenDismissed()
    {
        // Returns from the screen to driving; the HUD message is set afterwards.
        raceManager.GoToGameFromTutorial();

        // start playing
        playing = true;

        AudioListener.volume = audioOnVolume;

        // show mssg
        string mssg = localization.Get("Tutorial_Steer_HUD_Message");
        raceManager.SetHUDMessageLabelText(mssg);
    }

    private void UpdateSteer(float dt)
    {
        // if playing
        if (!playing)
        {
            return;
        }

        LogicPlayer player = raceManager.GetLocalPlayer();

        // tick timer if car if too slow
        if (player.CarComponent.groundSpeed < Utils.KmhToMs(50.0f))
        {
            timer += dt;
        }

        // check if it drove DistanceDrivenToGoToDrift to go to next stage
        float distanceDriven = player.RaceProgress * track.TrackLength;

        if (distanceDriven > DistanceDrivenToGoToDrift)
        {
            // ActivateDriftState zeroes timer, so the restart check below cannot also fire in the
            // same frame.
            ActivateDriftState();
        }
        else
        {
            // update progress bar
            float progress = distanceDriven / DistanceDrivenToGoToDrift;
            raceManager.UpdateTutorialProgressHUD(progress);
        }

        // if timer>TimeNotDrivingToRestartWelcomeState then go to welcome
        if (timer >= TimeNotDrivingToRestartWelcomeState)
        {
            // Sends the player back to the first screen and the starting grid.
            ActivateWelcomeState();
        }
    }



    // drift state
    private void ActivateDriftState()
    {
        string title = localization.Get("Tutorial_Drift_Title");
        string text  = localization.Get("Tutorial_Drift_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        // show buttonB
        tutorialScreen.buttonBPic.enabled = true;

        // show Side Control tutorial picture
        tutorialScreen.controlPic.enabled = true;

        AudioListener.volume = audioOffVolume;

		raceManager.ForceTutorialScreen();

		state = InGameTutorialState.Drift;
        playing = false;
        timer = 0.0f;
        // driftingTimer is reset only here, so drifting time must be earned again whenever this
        // state is re-activated.
        driftingTimer = 0.0f;
    }

    private void DriftScreenDismissed()
    {
        // Places the car 150 ahead of the first grid slot already moving at 75 km/h, so the drift
        // task starts at speed.
        ResetPlayerToAheadPosition(75.0f);

        raceManager.GoToGameFromTutorial();

        // start playing
        playing = true;

        AudioListener.volume = audioOnVolume;

        // show mssg
        string mssg = localization.Get("Tutorial_Drift_HUD_Message");
        // The localized HUD text serves as a format string, with the required drift time (2 s) as
        // argument {0}.
        string mssg2 = string.Format(mssg, TimeDriftingToGoToNextState);
        raceManager.SetHUDMessageLabelText(mssg2);
    }

    private void UpdateDrift(float dt)
    {
        // if playing
        if (!playing)
        {
            return;
        }

        LogicPlayer player = raceManager.GetLocalPlayer();

        // tick timer when drifting
        if (player.CarComponent.drifting)
        {
            driftingTimer += dt;
        }
        else
        {
            timer += dt;
        }

        // check if it's drifting for TimeDriftingToGoToNextState to go to next stage
        if (driftingTimer >= TimeDriftingToGoToNextState)
        {
            ActivateBoostBarState();
        }
        else
        {
            //update progress bar
            float progress = driftingTimer / TimeDriftingToGoToNextState;
            raceManager.UpdateTutorialProgressHUD(progress);
        }

        // if timer>TimeNotDrivingToRestartWelcomeState then go to welcome
        if (timer >= TimeNotDrivingToRestartWelcomeState)
        {
            // After 15 s of non-drifting time the Drift screen is shown again rather than Welcome,
            // which resets both counters.
            ActivateDriftState();
        }
    }


    //boost bar state 
    private void ActivateBoostBarState()
    {
        string title = localization.Get("Tutorial_BoostBar_Title");
        string text  = localization.Get("Tutorial_BoostBar_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        // show BoostBar pic
        tutorialScreen.boostBarPic.enabled = true;

        AudioListener.volume = audioOffVolume;

		raceManager.ForceTutorialScreen();

		state = InGameTutorialState.BoostBar;
        playing = false;
        timer = 0.0f;
    }

    private void BoostBarScreenDismissed()
    {
        ActivateBoostState();
    }

    private void UpdateBoostBar(float dt)
    {
    }



    // boost state
    private void ActivateBoostState()
    {
        string title = localization.Get("Tutorial_Boost_Title");
        string text  = localization.Get("Tutorial_Boost_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        // show buttonA
        tutorialScreen.buttonAPic.enabled = true;

        // show shift pic
        tutorialScreen.shiftPic.enabled = true;

		raceManager.ForceTutorialScreen();

        // Moves the car back to the start at rest.
        ResetPlayerToInitialPosition(0.0f);

        // load player with boost
        LogicPlayer player = raceManager.GetLocalPlayer();
        // Set after ResetPlayerToInitialPosition, whose path through ResetPlayerToPosition calls
        // ResetBoost first, so the player begins this task with a full bar.
        player.CarComponent.BoostBar = 1.0f;

        state = InGameTutorialState.Boost;
        playing = false;
        timer = 0.0f;
        boostUsed = false;
    }

    private void BoostScreenDismissed()
    {
        raceManager.GoToGameFromTutorial();

        // start playing
        playing = true;

        AudioListener.volume = audioOnVolume;

        // show mssg
        string mssg = localization.Get("Tutorial_Boost_HUD_Message");
        raceManager.SetHUDMessageLabelText(mssg);
    }

    private void UpdateBoost(float dt)
    {
        // if playing
        if (!playing)
        {
            return;
        }

        // The timer runs from dismissal; the first frame with boosting set zeroes it so it then
        // measures time since the boost.
        timer += dt;
        
        LogicPlayer player = raceManager.GetLocalPlayer();

        if (!boostUsed)
        {
            if (player.CarComponent.boosting)
            {
                boostUsed = true;
                timer = 0.0f;
            }
        }

        // Progress appears only after boosting, as time since the boost over 3 s; e.g. 1.5 s after
        // boosting shows 0.5.
        if (boostUsed)
        {
            float progress = timer / TimeAfterBoostToChangeState;
            raceManager.UpdateTutorialProgressHUD(progress);
        }

        // Without a boost within 6 s the BoostBar screen is shown again, and dismissing it reloads
        // the Boost state with a refilled bar.
        if (!boostUsed && timer >= TimeNotBoostinToResetBoostInfo)
        {
            ActivateBoostBarState();
        }
        else if (boostUsed && timer >= TimeAfterBoostToChangeState)
        {
            ActivatePowerUpsAqcuireState();
        }
    }



    // power ups acquire state
    private void ActivatePowerUpsAqcuireState()
    {
        string title = localization.Get("Tutorial_PowerUpsAqcuire_Title");
        string text  = localization.Get("Tutorial_PowerUpsAqcuire_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        // show powerup pic
        tutorialScreen.pickUpPic.enabled = true;

		raceManager.ForceTutorialScreen();

        // Pick-ups are disabled in StartTutorial and enabled only here; respawning on each
        // activation puts them back after an earlier attempt.
        pickUpManager.EnablePickUps(true);
        pickUpManager.RespawnPickUps();
        
        // Places the car 200 ahead of the first grid slot at rest.
        ResetPlayerFarAheadPosition(0.0f);

        AudioListener.volume = audioOffVolume;

        state = InGameTutorialState.PowerUpsAcquire;
        playing = false;
        timer = 0.0f;
        powerUpAcquired = false;
    }

    private void PowerUpsAqcuireScreenDismissed()
    {
        raceManager.GoToGameFromTutorial();

        // start playing
        playing = true;

        AudioListener.volume = audioOnVolume;

        // show mssg
        string mssg = localization.Get("Tutorial_PowerUpsAqcuire_HUD_Message");
        raceManager.SetHUDMessageLabelText(mssg);
    }

    private void UpdatePowerUpsAqcuire(float dt)
    {
        // if playing
        if (!playing)
        {
            return;
        }

        timer += dt;

        LogicPlayer player = raceManager.GetLocalPlayer();

        if (!powerUpAcquired)
        {
            // A held power-up is detected as any type other than Invalid.
            if (player.CurrentPowerUpType != PowerUpType.Invalid)
            {
                powerUpAcquired = true;
                timer = 0.0f;

                // This task has no partial progress: the bar jumps to full on pickup and the state
                // changes 1 s later.
                raceManager.UpdateTutorialProgressHUD(1.0f);
            }
        }

        // The 8 s timeout re-runs this whole state, respawning pick-ups and resetting the car.
        if (!powerUpAcquired && timer >= TimeWithNoPowerUpToReset)
        {
            ActivatePowerUpsAqcuireState();
        }
        else if (powerUpAcquired && timer >= TimeAfterPowerUpAcquisitionToChangeState)
        {
            ActivatePowerUpsInfo1State();
        }
    }




    // power ups info1 state
    private void ActivatePowerUpsInfo1State()
    {
        string title = localization.Get("Tutorial_PowerUpsInfo1_Title");
        string text  = localization.Get("Tutorial_PowerUpsInfo1_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        tutorialScreen.powerUpBoostPic.enabled = true;
        tutorialScreen.powerUpGluePic.enabled = true;
        tutorialScreen.powerUpOilPic.enabled = true;

		raceManager.ForceTutorialScreen();

        // The volume set here stays lowered through the PowerUpsInfo2 and PowerUpsUse screens,
        // which do not change it.
        AudioListener.volume = audioOffVolume;

        state = InGameTutorialState.PowerUpsInfo1;
        playing = false;
        timer = 0.0f;
    }

    private void PowerUpsInfo1ScreenDismissed()
    {
        // The info screens chain directly: Info1, Info2, then the PowerUpsUse screen, with no
        // driving between them.
        ActivatePowerUpsInfo2State();
    }

    private void UpdatePowerUpsInfo1(float dt)
    {
    }




    // power ups info2 state
    private void ActivatePowerUpsInfo2State()
    {
        string title = localization.Get("Tutorial_PowerUpsInfo2_Title");
        string text  = localization.Get("Tutorial_PowerUpsInfo2_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        tutorialScreen.powerUpMinePic.enabled = true;
        tutorialScreen.powerUpTrapPic.enabled = true;
        tutorialScreen.powerUpMissilePic.enabled = true;

		raceManager.ForceTutorialScreen();
        
        state = InGameTutorialState.PowerUpsInfo2;
        playing = false;
        timer = 0.0f;
    }

    private void PowerUpsInfo2ScreenDismissed()
    {
        ActivatePowerUpsUseState();
    }

    private void UpdatePowerUpsInfo2(float dt)
    {
    }




    // power ups use state
    private void ActivatePowerUpsUseState()
    {
        string title = localization.Get("Tutorial_PowerUpsUse_Title");
        string text  = localization.Get("Tutorial_PowerUpsUse_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

        // show buttonX
        tutorialScreen.buttonXPic.enabled = true;

        // show spacebar pic
        tutorialScreen.spacebarPic.enabled = true;

		raceManager.ForceTutorialScreen();

		state = InGameTutorialState.PowerUpsUse;
		playing = false;
		timer = 0.0f;

        powerUpUsed = false;
    }

    private void PowerUpsUseScreenDismissed()
    {
        // Places the car 150 ahead of the first grid slot, moving at 50 km/h.
        ResetPlayerToAheadPosition(50.0f);

        raceManager.GoToGameFromTutorial();

        // start playing
        playing = true;

        AudioListener.volume = audioOnVolume;

        // show mssg
        string mssg = localization.Get("Tutorial_PowerUpsUse_HUD_Message");
        raceManager.SetHUDMessageLabelText(mssg);
    }

    private void UpdatePowerUpsUse(float dt)
    {
        // if playing
        if (!playing)
        {
            return;
        }

        timer += dt;

        LogicPlayer player = raceManager.GetLocalPlayer();

        if (!powerUpUsed)
        {
            // The first frame on which CarComponent.TriggerPowerUp is set marks the task done.
            if (player.CarComponent.TriggerPowerUp)
            {
                powerUpUsed = true;
                timer = 0.0f;

                raceManager.UpdateTutorialProgressHUD(1.0f);
            }
        }

        if (!powerUpUsed && timer >= TimeWithNoPowerUpUsedToReset)
        {
            // Without a use within 6 s the flow returns to PowerUpsInfo1, so both info screens and
            // the use screen are shown again.
            ActivatePowerUpsInfo1State();
        }
        else if (powerUpUsed && timer >= TimeAfterPowerUpUseToChangeState)
        {
            ActivateGoodByeState();
        }

    }




    // by bye state
    private void ActivateGoodByeState()
    {
        string title = localization.Get("Tutorial_GoodBye_Title");
        string text  = localization.Get("Tutorial_GoodBye_Text_PC");

        tutorialScreen.TitleText = title;
        tutorialScreen.MainText = text;

        tutorialScreen.HideAllLabelsAndPics();

		raceManager.ForceTutorialScreen();

        AudioListener.volume = audioOffVolume;

        state = InGameTutorialState.GoodBye;
        playing = false;
        timer = 0.0f;
    }
    
    private void GoodByeScreenDismissed()
    {
        // mark that in game tutorial has been played
        UserInfo userInfo = GameSetupInfo.Instance.User;
        // The flag lives in career progress and is written by Save before leaving, so completion
        // is recorded even though the race ends through the quit path.
        userInfo.CareerProgress.InGameTutorialPlayed = true;

        userInfo.Save();

        // The volume is set to 1.0 here rather than to audioOnVolume.
        AudioListener.volume = 1.0f;

        // Reports the finished game to achievements before returning to the menu.
        AchievementsManager.Instance.GameFinished(raceManager, GameSetupInfo.Instance);

        // run away!
        raceManager.GoBackToMenu(RaceFinishReason.QuitThroughMenu);
    }
    
    private void UpdateGoodBye(float dt)
    {
    }
    


    private void Init()
    {
        // The guard lets both Awake and StartTutorial call Init without repeating the lookups.
        if(initialized)
        {
            return;
        }

        // Each manager is the first matching object found in the scene; if none exists, the as
        // cast leaves the field null.
        raceManager = FindObjectOfType(typeof(RaceManager)) as RaceManager;
        track = FindObjectOfType(typeof(Track)) as Track;
        camManager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
        pickUpManager = FindObjectOfType(typeof(PickUpManager)) as PickUpManager;
        startGrid = FindObjectOfType(typeof(StartGrid)) as StartGrid;

        // The user's sound option is read once, so changes made during the tutorial are not picked
        // up.
        audioOnVolume = GameSetupInfo.Instance.User.Options.SoundVolume;
        audioOffVolume = 0.1f * audioOnVolume;

        initialized = true;
    }
    

    public void StartTutorial(InGameTutorialScreen screen)
    {
        if(!initialized)
        {
            Init();
        }

        tutorialScreen = screen;
        tutorialScreen.ScreenDismissed += OnTutorialScreenDismissed;

        localization = Localization.instance;

        // Pick-ups stay off until ActivatePowerUpsAqcuireState enables them.
        pickUpManager.EnablePickUps(false);

        state = InGameTutorialState.Welcome;
        ActivateWelcomeState();
    }

	private void ResetPlayerToInitialPosition(float speed)
	{
        // Slot 0 of the start grid is the reference position for every reset of the local player.
        Vector3 position = startGrid.GetPlayerPosition(0);

        ResetPlayerToPosition(position, startGrid.transform.rotation, speed);
	}

    private void ResetPlayerToAheadPosition(float speed)
    {
        Vector3 position = startGrid.GetPlayerPosition(0);
        Vector3 forward = startGrid.transform.forward;
        const float distanceToMove = 150.0f;

        // Offsets the slot along the grid's forward axis; e.g. a slot at (0,0,0) facing +Z gives
        // (0,0,150).
        Vector3 advancedPosition = position + distanceToMove*forward;

        ResetPlayerToPosition(advancedPosition, startGrid.transform.rotation, speed);
    }

    private void ResetPlayerFarAheadPosition(float speed)
    {
        Vector3 position = startGrid.GetPlayerPosition(0);
        Vector3 forward = startGrid.transform.forward;
        const float distanceToMove = 200.0f;

        // Same as the ahead position, but 200 along the grid's forward axis.
        Vector3 advancedPosition = position + distanceToMove * forward;

        ResetPlayerToPosition(advancedPosition, startGrid.transform.rotation, speed);
    }

    private void ResetPlayerToPosition(Vector3 position, Vector3 direction, float speed)
    {
        // Shortest rotation that turns world +Z onto the given direction.
        Quaternion orientation = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, 1.0f), direction);
        ResetPlayerToPosition(position, orientation, speed);
    }

    private void ResetPlayerToPosition(Vector3 position, Quaternion orientation, float speed)
    {
        LogicPlayer player = raceManager.GetLocalPlayer();

        // The pose is set before the resets and before the velocity, so the velocity below follows
        // the new forward axis.
        player.transform.position = position;
        player.transform.rotation = orientation;

        // Player, boost and car state are reset only when a car component exists.
        if (player.CarComponent != null)
        {
            player.Reset();
            player.CarComponent.ResetBoost();
            player.CarComponent.ResetCar();
        }
        
        if (player.rigidbody != null)
        {
            // Speed arrives in km/h and is converted; e.g. 75 km/h becomes about 20.8 along the
            // car's new forward axis, and 0 leaves the car at rest.
            Vector3 v = Utils.KmhToMs(speed) * player.transform.forward;
            player.rigidbody.velocity = v;
        }
	}
	
	public void OnTutorialScreenDismissed()
    {
        // Routes the dismissal event to the current state's handler; each handler either activates
        // the next screen or resumes driving with playing set.
        switch(state)
        {
            case InGameTutorialState.Welcome:
                WelcomeScreenDismissed();
                break;

            case InGameTutorialState.ThrottleBrake:
                ThrottleBrakeScreenDismissed();
                break;
            
            case InGameTutorialState.Steer:
                SteerScreenDismissed();
                break;

            case InGameTutorialState.Drift:
                DriftScreenDismissed();
                break;

            case InGameTutorialState.BoostBar:
                BoostBarScreenDismissed();
                break;

            case InGameTutorialState.Boost:
                BoostScreenDismissed();
                break;

            case InGameTutorialState.PowerUpsAcquire:
                PowerUpsAqcuireScreenDismissed();
                break;

            case InGameTutorialState.PowerUpsInfo1:
                PowerUpsInfo1ScreenDismissed();
                break;

            case InGameTutorialState.PowerUpsInfo2:
                PowerUpsInfo2ScreenDismissed();
                break;

            case InGameTutorialState.PowerUpsUse:
                PowerUpsUseScreenDismissed();
                break;

            case InGameTutorialState.GoodBye:
                GoodByeScreenDismissed();
                break;

            default:
                DebugUtils.Assert(false, "Invalid state: " + state);
                break;
        }
    }
}
