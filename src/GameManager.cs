/*
 * Coordinates one play session: Awake looks up sibling and scene components and wires their events
 * together, and OnEnable adds the pause, world, cheat and touch subscriptions. A run begins when
 * MenuManager raises its launch event, which reaches TouchToStartGame and then StartCurrentScene;
 * that method either starts the tutorial, which calls StartCurrentScene again once completed, or
 * starts scoring directly. A run ends through OnGameOver when all vikings die or through
 * OnLevelEndReached and OnGameSuccess, and both paths end in FinishGameOver, which schedules the
 * end screen and the camera move by name with Invoke. Restart detaches listeners and reloads the
 * active scene. State shared across methods lives partly in GamePlayVariables.Instance
 * (IsGameStarted, the bullet-time coefficient, tutorial flags, death and revive counts) and partly
 * in the local flags inTutorial, inBulletTime, isEndReached and darkZoneAllKill.
 */
using System;
using UnityEngine;
using Lean.Touch;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using PaperPlaneTools;
using SmartLocalization;
using UnityEngine.Advertisements;
using UnityEngine.Audio;
using UnityEngine.Analytics;
using UnityEngine.iOS;
using UnityEngine.Events;

/// <summary>
/// initialise tout le jeu et fait les liens entre les differents composants
/// </summary>
[RequireComponent(typeof(PerformanceLevel))]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key set to 1 by OnTutorialCompleted; Awake turns any nonzero stored value into
    /// TutorialAlreadySeen, but only when GamePlayVariables.Instance.playTutoOnlyOnce is set.
    /// </summary>
    private const string TUTORIAL_ALREADY_SEEN_PREF = "TUTORIAL_ALREADY_SEEN_PREF";

    [SerializeField]
    private bool playTutoOnlyOnce;

    [SerializeField]
    private AudioMixer masterMixer;

    [SerializeField]
    private float delayBetweenTutoAndStart = 1.0f;
    /// <summary>
    /// Delay in seconds between FinishGameOver and MoveCameraToSky, scheduled with Invoke.
    /// </summary>
    [SerializeField]
    private float timeBeforeMoveToSky = 1.0f;
    /// <summary>
    /// Delay in seconds between FinishGameOver and DisplayEndScreen; with both defaults at 1.0 the
    /// end screen and the camera move fire on the same frame.
    /// </summary>
    [SerializeField]
    private float timeBeforeEndScreen = 1.0f;
    /// <summary>
    /// Shows one timer per active power-up; emptied with HideAllPowerUp when a run ends by death or
    /// by success.
    /// </summary>
    [SerializeField]
    private PowerUpPanel powerUpPanel;
    /// <summary>
    /// Placed under the leader when a run starts, removed in OnGameOver and reactivated in
    /// OnReviveValidated.
    /// </summary>
    [SerializeField]
    private NoFallGround noFallGround;
    /// <summary>
    /// Applied to Cursor.visible once, in Awake.
    /// </summary>
    [SerializeField]
    private bool cursorVisibleAtStart = true;

    #region Managers Headers

    /// <summary>
    /// Holds the scene's group at first, then is replaced by ChangeCurrentCharacterControllerGroup
    /// whenever character select raises its new-character event, so every other method reaches the
    /// current group and its Leader through this field.
    /// </summary>
    [Header("Other Managers")]
    [SerializeField]
    private CharacterGroupController characterGroupController;
    [SerializeField]
    private WorldStateController worldStateController;
    [SerializeField]
    private ParallaxController parallaxController;
    [SerializeField]
    private ScoringViewManager scoringViewManager;
    [SerializeField]
    private PauseHandler pauseHandler;
    [SerializeField]
    private PauseMenu pauseMenu;
    [SerializeField]
    private LoopLayerManager loopLayerManager;
    [SerializeField]
    private CharacterSelect characterSelect;

    /// <summary>
    /// Taken from the LeanTouch instance in OnEnable and kept so RemoveGameManagerListeners
    /// detaches OnInputReceived from that same component.
    /// </summary>
    private LeanTouchController currentTouchControl;
    /// <summary>
    /// Singleton fetched in Awake; its listeners are attached there and the object is then hidden
    /// until DisplayEndScreen.
    /// </summary>
    private EndScreen endScreen;
    private ObjectivesManager objectiveManager;
    private TutorialManager tutorialManager;
    private HudColorManager hudColorScript;
    private ReviveMenu _reviveMenu;
    private PerformanceLevel performanceLevelScript;
    /// <summary>
    /// Backing field for the lazily resolved mainCamera property.
    /// </summary>
    private GameObject _mainCamera;
    private CameraFollowPlayer cameraFollowPlayer;
    private CameraEffect mainCameraEffect;
    private PowerUpsModel powerUpsModel;
    private ScoringModel scoringModel;
    private RectTransform canvasUI;

    #endregion

    #region variable Headers

    [Header("Game System Variables")]
    public string DefaultLanguage = "en_US";

    public string Language;

    /// <summary>
    /// Setting the flag also pushes it to the current group's leader, so the gate exists in two
    /// places; the getter returns only the local copy that OnInputReceived checks.
    /// </summary>
    public bool GameManagerPlayerCanInputTouch
    {
        get { return gameManagerPlayerCanInputTouch; }
        set
        {
            gameManagerPlayerCanInputTouch = value;
            if(characterGroupController!= null)
                characterGroupController.Leader.ControllerPlayerCanInputTouch = value;
        }
    }
    /// <summary>
    /// Same pattern as touch input: the value is stored here and mirrored onto the leader when a
    /// group is assigned.
    /// </summary>
    public bool PlayerCanShoot
    {
        get { return playerCanShoot; }
        set
        {
            playerCanShoot = value;
            if (characterGroupController != null)
                characterGroupController.Leader.ControllerPlayerCanShoot = value;
        }
    }
    /// <summary>
    /// Mirrors the jump permission onto the leader; the tutorial toggles it through
    /// SetPlayerCanJump.
    /// </summary>
    public bool PlayerCanJump
    {
        get { return playerCanJump; }
        set
        {
            playerCanJump = value;
            if (characterGroupController != null)
                characterGroupController.Leader.ControllerPlayerCanJump = value;
        }
    }
    /// <summary>
    /// Starts false, so OnInputReceived drops every gesture until StartCurrentScene or the tutorial
    /// enables touch.
    /// </summary>
    bool gameManagerPlayerCanInputTouch;
    bool playerCanJump = true;
    bool playerCanShoot = true;
    /// <summary>
    /// Set by OnLevelEndReached and cleared in Start; OnWorldStopped reads it to keep the group
    /// walking when the world halts.
    /// </summary>
    private bool isEndReached;
    /// <summary>
    /// Chooses the target of Update's easing: the bullet-time factor while true, 1.0 while false.
    /// ActivatePowerUpEffect sets it and OnPowerUpEffectTerminated clears it.
    /// </summary>
    private bool inBulletTime;
    /// <summary>
    /// True from the tutorial branch of StartCurrentScene until OnTutorialCompleted. While set,
    /// OnGameOver skips its death and revive handling, and world and input events are also
    /// forwarded to the tutorial manager.
    /// </summary>
    private bool inTutorial;
    /// <summary>
    /// Set when group-kill bonus points are scored; the next OnPlayerQuitDarkZone then skips its
    /// own exit effects and the zero display, and clears the flag.
    /// </summary>
    private bool darkZoneAllKill;

    #endregion

    /// <summary>
    /// Found by the name "MainCamera" on first access and cached. GameObject.Find only returns
    /// active objects, so the first access has to happen before the camera is disabled; Awake does
    /// this through its GetComponent calls before DisableMainCamera.
    /// </summary>
    private GameObject mainCamera
    {
        get
        {
            if (_mainCamera == null)
            {
                _mainCamera = GameObject.Find("MainCamera").gameObject;
            }
            return _mainCamera;
        }
    }

    #region Canvases Headers

    /// <summary>
    /// Canvases that StartCurrentScene shows and OnGameOver hides; the revive canvas is shown only
    /// when a revive is offered.
    /// </summary>
    [Header("Canvas")]
    [SerializeField]
    private GameObject pauseCanvasGO;

    [SerializeField]
    private GameObject powerUpCanvasGO;

    [SerializeField]
    private GameObject reviveCanvasGO;

    [SerializeField]
    private GameObject objectiveCanvasGO;

    #endregion

    #region Stating Title Brick Headers
    [Header("starting Title Bricks")]
    [SerializeField]
    private GameObject boatBrick;

    [SerializeField]
    private GameObject forgeBrick;

    #endregion

    /// <summary>
    /// Order matters. objectiveManager.Init runs before UnlockCharacters reads objectiveDoneCount.
    /// The new-character listener is attached before InitCharacterSelect, so any character it sets
    /// reaches ChangeCurrentCharacterControllerGroup. The camera components are cached before the
    /// camera is disabled.
    /// </summary>
    private void Awake()
    {
        // In debug mode, pause and resume write GamePlayVariables.timeScale rather than
        // Time.timeScale, so this is the debug equivalent of starting unpaused.
        if (GamePlayVariables.Instance.debugMode)
            GamePlayVariables.Instance.timeScale = 1;

        // The flag is switched off as it is consumed. PlayerAlreadyPlayedThisGame is cleared
        // together with the stored preferences.
        if (GamePlayVariables.Instance.resetAllPlayerPrefAtStart)
        {
            GamePlayVariables.Instance.resetAllPlayerPrefAtStart = false;
            GamePlayVariables.Instance.PlayerAlreadyPlayedThisGame = false;
            iCloudTools.ResetPlayerPrefs();
        }

        Cursor.visible = cursorVisibleAtStart;

        objectiveManager = objectiveCanvasGO.GetComponent<ObjectivesManager>();
        objectiveManager.Init();

        characterSelect.Init();
        characterSelect.OnSetNewCharacterEvent.AddListener(ChangeCurrentCharacterControllerGroup);
        // Reads objectiveDoneCount, so it depends on objectiveManager.Init having run on the line
        // above.
        characterSelect.UnlockCharacters(objectiveManager.objectiveDoneCount);

        characterSelect.InitCharacterSelect();

        // This launch event is the entry point of a run: it calls TouchToStartGame.
        MenuManager.Instance.OnGameLaunchedEvent.AddListener(TouchToStartGame);
        MenuManager.Instance.transform.SetAsLastSibling();
        MenuManager.Instance.SetCharacterSelectScript(characterSelect);

        tutorialManager = GetComponent<TutorialManager>();
        tutorialManager.OnTutorialDone.AddListener(OnTutorialCompleted);

        hudColorScript = GetComponent<global::HudColorManager>();

        performanceLevelScript = GetComponent<PerformanceLevel>();
        performanceLevelScript.CurrentPerformanceLevelUpdatedEvent.AddListener(OnCurrentPerformanceLevelUpdated);

        pauseMenu.OnClickBackEvent.AddListener(OnClickBackFromPause);

        // Both components are read while the camera is still active, then DisableMainCamera hides
        // it until ChangeCamera switches it back on.
        cameraFollowPlayer = mainCamera.GetComponent<CameraFollowPlayer>();
        mainCameraEffect = mainCamera.GetComponent<CameraEffect>();
        DisableMainCamera();

        scoringModel = GetComponent<ScoringModel>();
        scoringModel.OnScoringUpdateEvent.AddListener(OnScoringUpdate);
        scoringModel.OnCoinUpdateEvent.AddListener(OnCoinUpdate);
        scoringModel.OnScoreComboUpdateEvent.AddListener(OnComboUpdate);
        // Clearing first leaves OnBonusPointsScored as the only listener of this event; the other
        // scoring events are only added to.
        scoringModel.OnScoreBonusPointsEvent.RemoveAllListeners();
        scoringModel.OnScoreBonusPointsEvent.AddListener(OnBonusPointsScored);
        scoringModel.OnComboMultiplierChangedEvent.AddListener(OnMultiplierChanged);

        scoringViewManager.OnHeadShotEvent.AddListener(OnHeadShotMade);
        scoringViewManager.OnCoinInHudResetEvent.AddListener(ResetCoinInHud);

        // The HUD level label is the number of completed objectives, for example 3 gives "Lvl 3".
        scoringViewManager.lvlText.text = "Lvl " + objectiveManager.objectiveDoneCount;
        // OnScoringUpdate uses this rect's width and height to turn viewport coordinates into
        // canvas positions.
        canvasUI = scoringViewManager.GetComponent<RectTransform>();
        powerUpsModel = GetComponent<PowerUpsModel>();
        powerUpsModel.ActivatePowerUpEffectRequestedEvent.AddListener(ActivatePowerUpEffect);
        powerUpsModel.OnPowerUpEffectUpdatedEvent.AddListener(UpdatePowerUpEffect);
        powerUpsModel.OnPowerUpEffectTerminatedEvent.AddListener(OnPowerUpEffectTerminated);

        pauseMenu.GetObjInfo(objectiveManager.CurrentObjectives);

        // When the flag is off the stored preference is ignored and TutorialAlreadySeen keeps its
        // current value.
        if (GamePlayVariables.Instance.playTutoOnlyOnce)
            GamePlayVariables.Instance.TutorialAlreadySeen = PlayerPrefs.GetInt(TUTORIAL_ALREADY_SEEN_PREF, 0) != 0;

        objectiveManager.OnObjDoneInGameEvent.AddListener(OnObjectiveDoneInGame);

        MenuManager.Instance.SetScoringAndObjectiveManager(scoringModel, objectiveManager);

        _reviveMenu = reviveCanvasGO.GetComponent<ReviveMenu>();
        _reviveMenu.OnCancelReviveEvent.AddListener(OnCancelRevive);
        _reviveMenu.OnReviveEvent.AddListener(OnReviveValidated);

        // The listeners are attached before the object is deactivated, so they are ready once
        // DisplayEndScreen shows it.
        endScreen = EndScreen.Instance;
        endScreen.OnObjectiveCountUpEvent.AddListener(OnObjectiveCountUp);
        endScreen.OnRestartButtonClicked.AddListener(Restart);
        endScreen.OnQuitButtonClicked.AddListener(Quit);
        endScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribes to the pause handler, the cheat toggle, the world controller and the touch
    /// controller. RemoveGameManagerListeners undoes the pause, resume, cheat-toggle, world-moving,
    /// world-stopped and gesture subscriptions.
    /// </summary>
    private void OnEnable()
    {
        pauseHandler.OnPause.AddListener(PauseGame);
        pauseHandler.OnResume.AddListener(ResumeGame);
        pauseHandler.OnInvincibleChange.AddListener(OnInvincibleChangeInDbgMenu);
        pauseHandler.OnDifficultyChange.AddListener(OnDifficultyChangeInDbgMenu);
        pauseHandler.OnComboChange.AddListener(OnComboChangeInDbgMenu);

        var cheatModeManager = gameObject.GetComponent<GameManagerCheatMode>();
        cheatModeManager.OnToggleWorldMoving.AddListener(worldStateController.ToggleWordlMoving);

        worldStateController.OnWorldInitializedEvent.AddListener(OnWorldInitialized);
        worldStateController.OnWorldIsStoppedEvent.AddListener(OnWorldStopped);
        worldStateController.OnWorldIsMovingEvent.AddListener(OnWorldMoving);
        worldStateController.OnAnyEnemyDeadEvent.AddListener(OnEnemyDead);
        worldStateController.OnLevelEndReachedEvent.AddListener(OnLevelEndReached);
        worldStateController.OnScoringForEnemyDamagedEvent.AddListener(OnScoringActionOccured);
        worldStateController.OnBrickEmptiedEvent.AddListener(OnBrickEmptied);
        worldStateController.OnPowerUpCollectedEvent.AddListener(OnPowerUpCollected);

        // Gestures from LeanTouch reach the game only through OnInputReceived.
        currentTouchControl = Lean.LeanTouch.Instance.GetComponent<LeanTouchController>();
        currentTouchControl.OnGesture.AddListener(OnInputReceived);
    }

    /// <summary>
    /// Uses the same delegates that OnEnable added, so RemoveListener matches them. The cheat
    /// component is looked up again rather than kept in a field.
    /// </summary>
    private void RemoveGameManagerListeners()
    {
        pauseHandler.OnPause.RemoveListener(PauseGame);
        pauseHandler.OnResume.RemoveListener(ResumeGame);

        var cheatModeManager = gameObject.GetComponent<GameManagerCheatMode>();
        cheatModeManager.OnToggleWorldMoving.RemoveListener(worldStateController.ToggleWordlMoving);

        worldStateController.OnWorldIsStoppedEvent.RemoveListener(OnWorldStopped);
        worldStateController.OnWorldIsMovingEvent.RemoveListener(OnWorldMoving);

        currentTouchControl.OnGesture.RemoveListener(OnInputReceived);
    }

    /// <summary>
    /// vSyncCount 0 lets targetFrameRate cap the game at 60 fps. Time.timeScale is reset because it
    /// persists across scene loads, and Restart can be reached from the pause menu after PauseGame
    /// has set it to 0.
    /// </summary>
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        Time.timeScale = 1f;

        // Stores the name of the SystemLanguage enum value, for example "French".
        Language = Application.systemLanguage.ToString();

        isEndReached = false;
        // The world stays halted until TouchToStartGame starts the bricks and StartCurrentScene
        // calls StartMoving.
        worldStateController.StopMoving();
        MenuManager.Instance.Init();
    }

    /// <summary>
    /// Eases the bullet-time coefficient toward its target only while the world moves, then applies
    /// it as pitch to the music and to the world's AudioSource. With t = 5·deltaTime, at 60 fps
    /// each frame closes about 8.3% of the gap: a coefficient of 1.0 aiming at a factor of 0.5
    /// becomes about 0.958. Mathf.Lerp clamps t, so a frame of 0.2 s or longer jumps straight to
    /// the target.
    /// </summary>
    void Update()
    {
        if (GamePlayVariables.Instance.WorldIsMoving)
        {
            if (inBulletTime)
            {
                float newTimeCoef = Mathf.Lerp(GamePlayVariables.Instance.CurrentBulletTimeCoef, GamePlayVariables.Instance.BulletTimePowerUpTimeScaleFactor, 5.0f * Time.deltaTime);
                GamePlayVariables.Instance.CurrentBulletTimeCoef = newTimeCoef;

                loopLayerManager.changeMusicPitch(newTimeCoef);
                // Reads the first AudioSource found on the world controller's object or one of its
                // parents, looked up every frame.
                worldStateController.GetComponentInParent<AudioSource>().pitch = newTimeCoef;
            }
            else
            {
                float newTimeCoef = Mathf.Lerp(GamePlayVariables.Instance.CurrentBulletTimeCoef, 1.0f, 5.0f * Time.deltaTime);
                GamePlayVariables.Instance.CurrentBulletTimeCoef = newTimeCoef;

                loopLayerManager.changeMusicPitch(newTimeCoef);
                worldStateController.GetComponentInParent<AudioSource>().pitch = newTimeCoef;
            }
        }

        // Escape toggles pause only during a run, because IsGameStarted is false in menus, on the
        // end screen and after Restart.
        if (GamePlayVariables.Instance.IsGameStarted)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!pauseHandler.inPause)
                    pauseHandler.Pause();
                else
                    pauseHandler.Resume();
            }
        }
    }

    /// <summary>
    /// Resets objectives and clears any pending HUD triggers so that Reset is the only one queued.
    /// IsGameStarted is cleared before the listeners are detached and the active scene is reloaded
    /// by name.
    /// </summary>
    public void Restart()
    {
        objectiveManager.ResetAll();
        scoringViewManager.animator.ResetTrigger("Show");
        scoringViewManager.animator.ResetTrigger("Hide");
        scoringViewManager.animator.ResetTrigger("ShowScore");
        scoringViewManager.animator.ResetTrigger("ShowScoreDirect");
        scoringViewManager.animator.SetTrigger("Reset");
        endScreen.ResetEndScreenAnimator();

        GamePlayVariables.Instance.QuickStartOnLoad = true;
        GamePlayVariables.Instance.IsGameStarted = false;

        MakeFlyingBirdFlyingAgain();
        MenuManager.Instance.RestartMenu();
        // Listeners on the pause handler, world controller and the kept touch controller are
        // detached before the reload.
        RemoveGameManagerListeners();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only reacts when the app goes to the background during a run with the end screen hidden and
    /// the game not already paused. It presses the pause button in code and logs the death count.
    /// Returning to the foreground (false) leaves the game paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (GamePlayVariables.Instance.IsGameStarted && !endScreen.gameObject.activeInHierarchy)
            {
                if (!pauseHandler.inPause)
                {
                    pauseHandler.OnClickButton();
                    Analytics.CustomEvent("focusLost", new Dictionary<string, object>
                    {
                        { "deaths", GamePlayVariables.Instance.deathCount }
                    });
                }
            }

        }
    }

    #region Game Flow

    /// <summary>
    /// Switches cameras, prepares and starts the brick spawner, and moves the group to the scene
    /// root so it no longer follows its former parent's transform, then starts the run.
    /// </summary>
    public void TouchToStartGame()
    {
        ChangeCamera();
        worldStateController.SetBrickSpawnerScript();
        worldStateController.StartBrickSpawner();
        characterGroupController.transform.SetParent(null);
        StartCurrentScene();
    }

    /// <summary>
    /// Goes through the mainCamera property; Awake calls it only after the camera components are
    /// cached.
    /// </summary>
    private void DisableMainCamera()
    {
        mainCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// permet de passer de la camera pour le menu a la camera pour le petit viking, and vice-versa
    /// </summary>
    private void ChangeCamera()
    {
        // Turns the gameplay camera on and then the menu camera off; this method has no reverse
        // switch.
        mainCamera.gameObject.SetActive(true);

        MenuManager.Instance.DesactivateMenuCamera();
    }

    /// <summary>
    /// Runs twice for a first-time player: from TouchToStartGame it takes the tutorial branch, and
    /// from OnTutorialCompleted it takes the normal branch, because TutorialAlreadySeen is then
    /// true and ForceTutorialDisplay false. The shared tail after the branch therefore runs again,
    /// zeroing pubReviveCount and runTime for the real run.
    /// </summary>
    private void StartCurrentScene()
    {
        if (!GamePlayVariables.Instance.TutorialAlreadySeen || GamePlayVariables.Instance.ForceTutorialDisplay)
        {
            scoringViewManager.animator.ResetTrigger("Show");
            scoringViewManager.animator.SetTrigger("Hide");

            tutorialManager.EnableCanvasTuto();
            GamePlayVariables.Instance.ForceTutorialDisplay = false;

            tutorialManager.OnPlayerRecoverEvent.AddListener(PlayerAndWorldRecover);

            tutorialManager.SetPlayerCanTouchEvent.AddListener(SetPlayerCanTouch);
            tutorialManager.SetPlayerCanShootEvent.AddListener(SetPlayerCanShoot);
            tutorialManager.SetPlayerCanJumpEvent.AddListener(SetPlayerCanJump);

            // Invoke by method name on the tutorial component runs its UpdateTutorialPhase after
            // 1.5 s of scaled time; renaming that method breaks the call without a compile error.
            tutorialManager.Invoke("UpdateTutorialPhase", 1.5f);
            inTutorial = true;

            // These leader subscriptions send tutorial damage, input changes and recovery to this
            // manager; OnTutorialCompleted removes the damage and input ones.
            characterGroupController.Leader.OnPlayerTakeDamageEvent.AddListener(OnTakeDamageOnTutorial);
            characterGroupController.Leader.SetInputEvent.AddListener(SetPlayerCanTouch);
            characterGroupController.Leader.RecoverFinishEvent.AddListener(OnRecoverFinished);

            characterGroupController.SetTutorial(true);
        }
        else
        {
            scoringViewManager.animator.SetTrigger("ShowScore");

            // Outside the tutorial all three permissions are granted at once, and touch is granted
            // again by DelayPlayerCanTouchActivation after 0.5 s.
            SetPlayerCanJump(true);
            SetPlayerCanShoot(true);
            SetPlayerCanTouch(true);

            scoringModel.OnGameStart();
            scoringViewManager.gameObject.SetActive(true);
            Invoke("DelayPlayerCanTouchActivation", 0.5f);

            objectiveCanvasGO.SetActive(true);
            objectiveManager.ShowObjectives();
        }

        GamePlayVariables.Instance.PlayerAlreadyPlayedThisGame = true;
        // Zeroed at each run start; OnGameOver offers a rewarded revive only while this count is
        // below 1.
        GamePlayVariables.Instance.pubReviveCount = 0;

        characterSelect.OnGameStart();
        noFallGround.SetPosAndGroundChecker(characterGroupController.Leader);
        pauseCanvasGO.SetActive(true);
        powerUpCanvasGO.SetActive(true);
        pauseMenu.SetSortingOrder(201);

        // Camera following and world movement start only after the canvases and ground are in
        // place; IsGameStarted then turns on Escape handling in Update.
        cameraFollowPlayer.CameraFollowingActive = true;
        worldStateController.StartMoving();

        GamePlayVariables.Instance.IsGameStarted = true;
        GamePlayVariables.Instance.runTime = 0.0f;

        MakeFlyingBirdFlyingAgain();

        pauseHandler.SetInteract(true);
    }

    /// <summary>
    /// Called only through Invoke by name from StartCurrentScene.
    /// </summary>
    private void DelayPlayerCanTouchActivation()
    {
        SetPlayerCanTouch(true);
    }

    /// <summary>
    /// When touch is turned off, the group is first asked to release any aim in progress, and then
    /// the flag is propagated to the leader.
    /// </summary>
    private void SetPlayerCanTouch(bool active)
    {
        if (!active)
            characterGroupController.TryReleaseAim();
        GameManagerPlayerCanInputTouch = active;
    }

    private void SetPlayerCanShoot(bool active)
    {
        PlayerCanShoot = active;
    }

    private void SetPlayerCanJump(bool active)
    {
        PlayerCanJump = active;
    }

    /// <summary>
    /// Raised by the leader's RecoverFinishEvent, which is hooked in the tutorial branch; it also
    /// hides the revive canvas.
    /// </summary>
    private void OnRecoverFinished()
    {
        tutorialManager.OnRecoverFinished();
        reviveCanvasGO.SetActive(false);
    }

    /// <summary>
    /// Persists the seen flag, ends tutorial mode, detaches the tutorial damage and input listeners
    /// from the leader, swaps the spawner for the world one, and then re-enters StartCurrentScene,
    /// which now takes the normal branch.
    /// </summary>
    private void OnTutorialCompleted()
    {
        PlayerPrefs.SetInt(TUTORIAL_ALREADY_SEEN_PREF, 1);
        GamePlayVariables.Instance.TutorialAlreadySeen = true;

        inTutorial = false;

        characterGroupController.Leader.OnPlayerTakeDamageEvent.RemoveListener(OnTakeDamageOnTutorial);
        characterGroupController.Leader.SetInputEvent.RemoveListener(SetPlayerCanTouch);
        characterGroupController.SetTutorial(false);
        GamePlayVariables.Instance.ForceTutorialDisplay = false;

        worldStateController.SwitchTutoToWorldBrickSpawnerScript();

        scoringViewManager.animator.SetTrigger("ShowScoreDirect");

        StartCurrentScene();
    }

    /// <summary>
    /// Shared by the tutorial's recover event and OnReviveValidated: the leader and the world
    /// recover, and the pause and power-up canvases come back.
    /// </summary>
    private void PlayerAndWorldRecover()
    {
        characterGroupController.Leader.Recover();
        worldStateController.OnRecover();
        pauseCanvasGO.gameObject.SetActive(true);
        powerUpCanvasGO.gameObject.SetActive(true);
    }

    /// <summary>
    /// Going back from the pause menu is a full restart with a scene reload.
    /// </summary>
    private void OnClickBackFromPause()
    {
        Restart();
    }

    #endregion

    #region World Handling Methods

    /// <summary>
    /// Sends the current performance level, combo and run counters to the pause handler and menu
    /// for display, blocks touch, freezes time and saves to the cloud. In debug mode only
    /// GamePlayVariables.timeScale is set to 0 and Time.timeScale is left alone.
    /// </summary>
    private void PauseGame()
    {
        pauseHandler.UpdateValue(performanceLevelScript.CurrentPerformanceLevel, scoringModel.CurrentConsecutiveShots, scoringModel.statsToDictionary());
        pauseMenu.UpdateInfo(scoringModel.killRunCounter, scoringModel.headRunCounter, scoringModel.specialRunCounter, scoringModel.distanceRunCounter
            , scoringModel.comboRunCounter, scoringModel.jumpRunCounter, scoringModel.quickRunCounter, scoringModel.reverseRunCounter, scoringModel.closeRunCounter
            , scoringModel.longRunCounter, scoringModel.groupKillRunCounter);

        SetPlayerCanTouch(false);

        if (GamePlayVariables.Instance.debugMode)
            GamePlayVariables.Instance.timeScale = 0;
        else
            Time.timeScale = 0;

        iCloudTools.SaveInCloud();
    }

    /// <summary>
    /// Mirrors PauseGame: touch comes back, the tutorial button is highlighted again when in the
    /// tutorial, birds are set flying, and time resumes on the same clock that was frozen.
    /// </summary>
    private void ResumeGame()
    {
        SetPlayerCanTouch(true);

        if (inTutorial)
            tutorialManager.SetButtonHighlight();

        MakeFlyingBirdFlyingAgain();

        if (GamePlayVariables.Instance.debugMode)
            GamePlayVariables.Instance.timeScale = 1;
        else
            Time.timeScale = 1;
    }

    private void OnWorldInitialized()
    {
        if (GamePlayVariables.Instance.QuickStartOnLoad)
        {
        }
    }

    /// <summary>
    /// appele lorsque l'arrete est termine
    /// </summary>
    private void OnWorldStopped()
    {
        // le player marche dans le vide
        if (inTutorial)
            tutorialManager.OnWorldStop();

        // le player vas vers la fin du niveau bis
        if (isEndReached)
        {
            characterGroupController.StartWalking();
        }
        // le player s'arrete avec l'arrete du moteur du jeu
        else
        {
            characterGroupController.StopWalking();
        }

        // The parallax is told about every stop, whether the group keeps walking or stops.
        parallaxController.OnWorldStops();
    }

    /// <summary>
    /// appele lorsque le mouvement commence
    /// </summary>
    private void OnWorldMoving()
    {
        // Whenever the world moves, the group walks and the parallax scrolls; the tutorial is
        // notified first when active.
        if (inTutorial)
            tutorialManager.OnWorldMoving();

        characterGroupController.StartWalking();
        parallaxController.OnWorldMoves();
    }

    /// <summary>
    /// appele lorsque la fin du niveau est atteinte
    /// </summary>
    private void OnLevelEndReached()
    {
        // isEndReached is set before OnGameSuccess stops the world, so a stop event handled
        // afterwards by OnWorldStopped keeps the group walking.
        isEndReached = true;
        OnGameSuccess();
    }

    /// <summary>
    /// A n'appeler quand l'input de l'utilisateur a ete mis en place
    /// </summary>
    private void OnInputReceived(TouchSpecifics gestureDetails)
    {
        // Gestures are dropped while touch is disabled or the game is paused, and also when they
        // start in the top-right region beyond buttonLimiteRelativeToUpRight on both axes. With a
        // limit of (900, 1700), a start at (950, 1800) is ignored and one at (950, 100) is
        // processed.
        if (GameManagerPlayerCanInputTouch && !pauseHandler.inPause)
        {
            Vector2 v = (Vector2)gestureDetails.StartPosition;
            Vector2 buttonLimite = pauseHandler.buttonLimiteRelativeToUpRight;
            if (!(v.x > buttonLimite.x && v.y > buttonLimite.y))
            {
                characterGroupController.ProcessPlayerInput(gestureDetails);

                // In the shoot and jump instruction phases, a right-aligned press or tap also
                // shows the tutorial's touch feedback at the gesture's start position.
                if (inTutorial)
                    if (tutorialManager.currentTutorialPhase == (int)TutorialManager.TutorialPhases.touchInstructionShoot
                        || tutorialManager.currentTutorialPhase == (int)TutorialManager.TutorialPhases.touchInstructionJump)
                    {
                        if (gestureDetails.AlignmentRight == true)
                            if (gestureDetails.TouchType == TouchTypes.Pressed || gestureDetails.TouchType == TouchTypes.Tapped)
                            {
                                tutorialManager.touchFeedback.ShowTouchFeedback(gestureDetails.StartPosition);
                            }
                    }
            }
        }
    }

    /// <summary>
    /// appele lors de la mort d'un ennemi
    /// </summary>
    private void OnEnemyDead()
    {
        // Each enemy death increments the model's overall kill counter.
        scoringModel.allKillCounterUp();
    }

    /// <summary>
    /// FindObjectsOfType returns only active birds; each is asked to return to the flying state.
    /// Called at run start, on resume and on restart.
    /// </summary>
    private void MakeFlyingBirdFlyingAgain()
    {
        FlyingBirdStateController[] birdStateControllers = FindObjectsOfType<FlyingBirdStateController>();
        foreach (FlyingBirdStateController birdStateController in birdStateControllers)
            birdStateController.TryStateChange(EnemyStateController.EnemyStates.flying);
    }

    #endregion

    #region Difficulty Level Methods

    /// <summary>
    /// Passes the script's CurrentPerformanceLevel, not the event argument, to the world
    /// controller.
    /// </summary>
    private void OnCurrentPerformanceLevelUpdated(int currentPerformanceLevel)
    {
        worldStateController.UpdateCurrentPerformanceLevel(performanceLevelScript.CurrentPerformanceLevel);
    }

    #endregion

    #region Debug Methods
    /// <summary>
    /// Debug-menu handlers write straight into the performance script, the scoring model and
    /// GamePlayVariables.
    /// </summary>
    private void OnDifficultyChangeInDbgMenu(int newDifficulty)
    {
        performanceLevelScript.ForcedChangeCurrentLevel(newDifficulty);
    }

    private void OnComboChangeInDbgMenu(int newCombo)
    {
        scoringModel.CurrentConsecutiveShots = newCombo;
    }

    private void OnInvincibleChangeInDbgMenu(bool newValue)
    {
        GamePlayVariables.Instance.invincible = newValue;
    }
    #endregion

    #region Other Gameplay Methods

    /// <summary>
    /// During the tutorial only the tail runs: canvases hidden, world stopped, death flash.
    /// Otherwise the run is closed, the HUD and power-ups are cleared, the death sound plays, and
    /// then either the revive menu opens or FinishGameOver runs. A revive is offered only when none
    /// was used this run, runTime exceeds runTimeMinimumToVideo and the "rewardedVideo" ad is
    /// ready. For example, a count of 0, a runTime of 45 against a minimum of 30 and a ready ad
    /// open the menu.
    /// </summary>
    private void OnGameOver(ReviveMenu.DeathType deathType)
    {
        if (!inTutorial)
        {

            GamePlayVariables.Instance.IsGameStarted = false;
            GamePlayVariables.Instance.deathCount += 1;

            powerUpsModel.ResetAll();

            scoringViewManager.HideAllCoin();
            scoringViewManager.HideAllHistory();
            scoringViewManager.animator.ResetTrigger("Show");
            scoringViewManager.animator.ResetTrigger("Hide");
            scoringViewManager.animator.ResetTrigger("ShowScore");
            scoringViewManager.animator.ResetTrigger("ShowScoreDirect");
            scoringViewManager.animator.SetTrigger("Reset");
            pauseHandler.SetInteract(false);
            pauseHandler.gameObject.SetActive(false);
            powerUpPanel.HideAllPowerUp();
            noFallGround.RemoveGroundActive();

            // Play Death FX
            var deathFX = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_playerDeath, false);
            deathFX.transform.localPosition = Vector3.zero;
            deathFX.GetComponent<SfxLauncher>().Play();
            

            if (GamePlayVariables.Instance.pubReviveCount < 1 && GamePlayVariables.Instance.runTime > GamePlayVariables.Instance.runTimeMinimumToVideo && Advertisement.IsReady("rewardedVideo"))
            {
                // The coefficient stays at 0 while the revive menu is shown; OnCancelRevive puts
                // it back to 1.
                GamePlayVariables.Instance.CurrentBulletTimeCoef = 0.0f;
                reviveCanvasGO.gameObject.SetActive(true);
                _reviveMenu.StartReviveMenu(deathType);
            }
            else
                FinishGameOver();
        }

        // These run in both cases, tutorial included.
        objectiveCanvasGO.SetActive(false);
        powerUpCanvasGO.SetActive(false);
        pauseCanvasGO.SetActive(false);
        worldStateController.StopMoving();

        MenuManager.Instance.LaunchDeathFlash();
    }

    /// <summary>
    /// Leaves the dark-zone visuals, lets the scoring model close the run, and checks objectives
    /// against the final counters before the end screen is scheduled. Everything after that is
    /// scheduled by method name with Invoke.
    /// </summary>
    private void FinishGameOver()
    {
        EffectOfDarkZoneQuit();
        characterGroupController.Leader.SetPlayerOutofDarkZone();
        scoringModel.OnGameOver();

        objectiveManager.CheckObjectiveDone(
            scoringModel.killRunCounter, 
            scoringModel.headRunCounter, 
            scoringModel.specialRunCounter, 
            scoringModel.distanceRunCounter, 
            scoringModel.comboRunCounter,
            scoringModel.jumpRunCounter,
            scoringModel.quickRunCounter,
            scoringModel.reverseRunCounter,
            scoringModel.closeRunCounter,
            scoringModel.longRunCounter,
            scoringModel.groupKillRunCounter
            );

        Invoke("DisplayEndScreen", timeBeforeEndScreen);
        Invoke("MoveCameraToSky", timeBeforeMoveToSky);

        int deathCount = GamePlayVariables.Instance.deathCount;

        // deathCount is the total stored in GamePlayVariables, so every death from the tenth on
        // schedules push registration again.
        if (deathCount >= 10)
            Invoke("LaunchNotificationPush", 1f);

        // When the rate box conditions are met, the rating prompt opens 3.5 s later, after the end
        // screen.
        if (RateBox.Instance.CheckConditionsAreMet())
            Invoke("HandleRateBox", 3.5f);
    }

    /// <summary>
    /// Restores the run after a rewarded revive: the game is marked started, the score HUD and
    /// pause button come back, the camera follows again, the leader and world recover, and the
    /// ground guard restarts.
    /// </summary>
    private void OnReviveValidated(ReviveMenu.DeathType deathType)
    {
        GamePlayVariables.Instance.IsGameStarted = true;
        scoringViewManager.animator.SetTrigger("ShowScoreDirect");
        pauseHandler.gameObject.SetActive(true);
        pauseHandler.SetInteract(true);
        cameraFollowPlayer.CameraFollowingActive = true;
        PlayerAndWorldRecover();
        noFallGround.StartGroundActive();

        // remise en place du pause canvas
        pauseHandler.gameObject.SetActive(true);
        pauseCanvasGO.SetActive(true);
        pauseHandler.SetInteract(true);
    }

    /// <summary>
    /// The coin value is concatenated with an empty string to make the label, for example 42 gives
    /// "42".
    /// </summary>
    public void ResetCoinInHud()
    {
        scoringViewManager.coinText.text = scoringModel.currentCoin + string.Empty;
    }

    /// <summary>
    /// Restores the normal time coefficient that OnGameOver had set to 0, then ends the run as if
    /// no revive were offered.
    /// </summary>
    private void OnCancelRevive()
    {
        GamePlayVariables.Instance.CurrentBulletTimeCoef = 1.0f;
        FinishGameOver();
    }

    /// <summary>
    /// Native yes/no alert: Yes opens ShowRateBox and No calls RateBox.RejectDialog. With the iOS
    /// options, the negative button is added first and the positive one is the preferred button.
    /// </summary>
    private void HandleRateBox()
    {
        new Alert(
            title: LanguageManager.Instance.GetTextValue("RateboxPopupQuestionTitle"),
            message: string.Empty
        ).SetPositiveButton(
            text: LanguageManager.Instance.GetTextValue("Yes"),
            callback: ShowRateBox
        ).SetNegativeButton(
            text: LanguageManager.Instance.GetTextValue("No"),
            callback: RateBox.Instance.RejectDialog
        ).AddOptions(new AlertIOSOptions()
        {
            PreferableButton = Alert.ButtonType.Positive,
            ButtonsAddOrder = new Alert.ButtonType[]
            {
                Alert.ButtonType.Negative,
                Alert.ButtonType.Positive
            }
        }).Show();
    }

    /// <summary>
    /// Fills the rate box texts from localized strings, trimmed of surrounding whitespace, before
    /// showing it.
    /// </summary>
    private void ShowRateBox()
    {
        RateBox.Instance.DefaultTextSettings = new RateBoxTextSettings
        {
            Title = LanguageManager.Instance.GetTextValue("RateboxTitle").Trim(),
            Message = LanguageManager.Instance.GetTextValue("RateboxMessage").Trim(),
            RateButtonTitle = LanguageManager.Instance.GetTextValue("RateboxButtonRate").Trim(),
            PostponeButtonTitle = LanguageManager.Instance.GetTextValue("RateboxButtonPostpone").Trim(),
            RejectButtonTitle = LanguageManager.Instance.GetTextValue("RateboxButtonReject").Trim()
        };

        RateBox.Instance.Show();
    }

    #region Notification Pushes Methods

    /// <summary>
    /// Scheduled from FinishGameOver once the death count reaches 10.
    /// </summary>
    void LaunchNotificationPush()
    {
        OneSignal.RegisterForPushNotifications();
    }

    #endregion

    /// <summary>
    /// Tutorial damage does not end the run: it flashes, stops the world and informs the tutorial.
    /// The tutorial's OnPlayerRecoverEvent, hooked in StartCurrentScene, is the path back to
    /// PlayerAndWorldRecover.
    /// </summary>
    private void OnTakeDamageOnTutorial()
    {
        MenuManager.Instance.LaunchDeathFlash();
        worldStateController.StopMoving();
        tutorialManager.OntakeDamageOnTutorial();
    }

    private void MoveCameraToSky()
    {
        cameraFollowPlayer.MoveToTheSky();
    }

    /// <summary>
    /// The end screen reports its counted-up total, which becomes the objective count used
    /// elsewhere, such as in the analytics "Lvl" entry.
    /// </summary>
    private void OnObjectiveCountUp(int newCount)
    {
        objectiveManager.objectiveDoneCount = newCount;
    }

    /// <summary>
    /// Display the end screen with the score obtained.
    /// </summary>
    private void DisplayEndScreen()
    {
        // Fills the end screen with objectives, coins, score and stats, reports to leaderboards
        // and analytics, and starts the animation. TotalCoin grows only at the end, so SetCoin
        // receives the old total: with currentCoin 15 and TotalCoin 100, the screen gets (15, 100)
        // and TotalCoin then becomes 115.
        endScreen.gameObject.SetActive(true);

        endScreen.GetObjectiveInfos(objectiveManager.CurrentObjectives, objectiveManager.objectiveDoneCount,
            characterSelect.objectiveCountTarget);

        // New best scores go to the cloud save when iCloud sync is enabled, otherwise to
        // NewBestScore.
        if (GamePlayVariables.Instance.ICloudSyncEnable)
            endScreen.OnNewBestScore.AddListener(iCloudTools.SaveScoreOnTheCloud);
        else
            endScreen.OnNewBestScore.AddListener(NewBestScore);

        endScreen.SetCoin(scoringModel.currentCoin, scoringModel.TotalCoin);
        endScreen.SetScore(scoringModel.currentScore, scoringModel.bestScore, scoringModel.previousBestScore);
        endScreen.SetStats(
            scoringModel.killRunCounter, scoringModel.headRunCounter, scoringModel.specialRunCounter, scoringModel.distanceRunCounter, scoringModel.comboRunCounter,
            scoringModel.killBestRunCounter, scoringModel.headBestRunCounter, scoringModel.specialBestRunCounter, scoringModel.distanceBestRunCounter, scoringModel.comboBestRunCounter);

        #region Reporting with Unity Analytics

        // Reports score, best combo and distance for this run.
        ReportScoreOnLeaderboard(scoringModel.currentScore, scoringModel.comboBestRunCounter, scoringModel.distanceRunCounter);

        // Snapshot of this run's counters, purchase levels, character index and objective level,
        // sent as the "gameOver" analytics event.
        Dictionary<string, object> currentSessionDatas = new Dictionary<string, object>()
        {
            { "kills",scoringModel.killRunCounter},
            { "headshots",scoringModel.headRunCounter },
            { "specials",scoringModel.specialRunCounter },
            { "distance",scoringModel.distanceRunCounter },
            { "combo",scoringModel.comboRunCounter },
            { "deaths",GamePlayVariables.Instance.deathCount },
            { "runTime",GamePlayVariables.Instance.runTime },
            { "jumpShots",scoringModel.jumpRunCounter},
            { "quickShots",scoringModel.quickRunCounter },
            { "reverseShots",scoringModel.reverseRunCounter },
            { "closeShots",scoringModel.closeRunCounter },
            { "longShots",scoringModel.longRunCounter },
            { "GroupKills",scoringModel.groupKillRunCounter },
            { "Lvl", objectiveManager.objectiveDoneCount },
            { "Character", characterSelect.GetCharacterSelectedIndex() },
            { "runCoin", scoringModel.currentCoin },
            { "TntLvl", GamePlayVariables.Instance.TntLvl},
            { "GuideLvl", GamePlayVariables.Instance.GuideLvl },
            { "MultipleLvl", GamePlayVariables.Instance.MultipleLvl},
        };

        Analytics.CustomEvent("gameOver", currentSessionDatas);

        #endregion

        endScreen.StartEndScreenAnimation();

        scoringModel.TotalCoin += scoringModel.currentCoin;
    }

    /// <summary>
    /// Nothing is sent unless the local user is authenticated. The three reports are independent,
    /// and their results are logged only in debug mode.
    /// </summary>
    protected void ReportScoreOnLeaderboard(int currentScore, int combo_max, int distanceRunCounter)
    {
        // report
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(currentScore, "YOUR_SCORE_LEADERBOARD_ID", success =>
            {
                if (GamePlayVariables.Instance.debugMode)
                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            });

            Social.ReportScore(combo_max, "YOUR_COMBO_LEADERBOARD_ID", success =>
            {
                if (GamePlayVariables.Instance.debugMode)
                    Debug.Log(success ? "Reported combo successfully" : "Failed to report combo");
            });

            Social.ReportScore(distanceRunCounter, "YOUR_DISTANCE_LEADERBOARD_ID", success =>
            {
                if (GamePlayVariables.Instance.debugMode)
                    Debug.Log(success ? "Reported distance successfully" : "Failed to report distance");
            });
        }
    }

    public void NewBestScore(int newBestScore)
    {
    }

    /// <summary>
    /// A appeler en cas de succes (quand le viking atteint la fin du niveau sous condition).
    /// </summary>
    private void OnGameSuccess()
    {
        // Stopping the world and clearing the camera target freeze the view while the group keeps
        // walking, because isEndReached is already set.
        worldStateController.StopMoving();
        cameraFollowPlayer.CameraTargetToFollow = null;

        // Then the run ends as a game over without a revive offer.
        GamePlayVariables.Instance.IsGameStarted = false;
        powerUpsModel.ResetAll();
        powerUpPanel.HideAllPowerUp();
        scoringViewManager.animator.SetTrigger("Reset");
        pauseHandler.SetInteract(false);
        pauseHandler.gameObject.SetActive(false);
        // Unlike OnGameOver, success adds no death and offers no revive; FinishGameOver runs by
        // name after 2 s.
        Invoke("FinishGameOver", 2f);
    }

    /// <summary>
    /// Damage scoring from the world goes to the model, which reports back through OnScoringUpdate
    /// and the other events wired in Awake.
    /// </summary>
    private void OnScoringActionOccured(ScoringModel.ActionScoringData actionScoringData)
    {
        scoringModel.ProcessScoringAction(actionScoringData);
    }

    /// <summary>
    /// Counts the head shot and plays its sound from the pool, parented to this object at its local
    /// origin.
    /// </summary>
    private void OnHeadShotMade()
    {
        scoringModel.headTotalCounter += 1;
        var headSFX = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_shot_head, false);
        headSFX.transform.SetParent(transform);
        headSFX.transform.localPosition = Vector3.zero;
        headSFX.GetComponent<SfxLauncher>().Play();
    }

    /// <summary>
    /// The view spawns a coin for the value at the given world position.
    /// </summary>
    private void OnCoinUpdate(int coinValue, Vector3 pos)
    {
        scoringViewManager.SpawnCoin(coinValue, pos);
    }

    /// <summary>
    /// Update the score with the feedback passed as a parameter. (Called by an event broadcasted by the Scoring Model).
    /// </summary>
    /// <param name="scoreUpdate"></param>
    private void OnScoringUpdate(ScoringModel.ScoreUpdate scoreUpdate)
    {
        // Non-zero action scores get a floating label. The world position becomes viewport
        // coordinates in the 0 to 1 range, which are scaled by the canvas size: on a 1080×1920
        // canvas, viewport (0.5, 0.25) gives (540, 480). Objectives are checked against the
        // counters on every score update.
        scoringViewManager.UpdateCurrentScore(scoreUpdate);

        if (scoreUpdate.actionScore != 0)
        {
            Vector2 canvasSize = new Vector2(canvasUI.rect.width, canvasUI.rect.height);
            Vector3 feedbackWorldPos = Camera.main.WorldToViewportPoint(scoreUpdate.position);

            // Zero is placed on other coordinates than X and Y because we place a UI component and not a world object.
            Vector3 feedbackUIPos = new Vector3(canvasSize.x * feedbackWorldPos.x, canvasSize.y * feedbackWorldPos.y, 0);
            scoringViewManager.DisplayActionFeedback(scoreUpdate, feedbackUIPos);
        }

        objectiveManager.CheckObjectiveDone(
            scoringModel.killRunCounter,
            scoringModel.headRunCounter,
            scoringModel.specialRunCounter,
            scoringModel.distanceRunCounter,
            scoringModel.comboRunCounter,
            scoringModel.jumpRunCounter,
            scoringModel.quickRunCounter,
            scoringModel.reverseRunCounter,
            scoringModel.closeRunCounter,
            scoringModel.longRunCounter,
            scoringModel.groupKillRunCounter
            );
    }

    /// <summary>
    /// Shows the completed objective's label in the HUD during the run.
    /// </summary>
    private void OnObjectiveDoneInGame(Objective obj)
    {
        scoringViewManager.DisplayObjectiveDone(obj.GetLabelDone());
    }

    private void OnComboUpdate(int newConsecutiveShot)
    {

        // Runs only when the group has a leader.
        if (characterGroupController.Leader != null)
        {
            Vector2 canvasSize = new Vector2(Screen.width, Screen.height);
            Bounds spriteBounds = characterGroupController.Leader.GetSpriteBounds();
            Vector3 feedbackComboOrigin = spriteBounds.center;
            // Moves the origin from the sprite centre to its top edge: a centre y of 2 with an
            // extent of 0.5 gives 2.5.
            feedbackComboOrigin.y += spriteBounds.extents.y;
            Vector3 feedbackWorldPos = Camera.main.WorldToViewportPoint(feedbackComboOrigin + GamePlayVariables.Instance.scoringFeedbackOffset);
            Vector3 feedbackUIPos = new Vector3(canvasSize.x * feedbackWorldPos.x, canvasSize.y * feedbackWorldPos.y, 0);
            scoringViewManager.DisplayComboUpdateFeedback(newConsecutiveShot);
        }

    }
    #endregion

    #region ProjectileHandling

    /// <summary>
    /// appele quand le projectile est perdu pour le jeu
    /// </summary>
    private void OnProjectileLost()
    {
        // Wired to the group's OnProjectileLostEvent in ChangeCurrentCharacterControllerGroup.
        scoringModel.OnProjectileLost();
    }

    #endregion

    #region Bricks Handling

    /// <summary>
    /// The bonus goes to the model; its bonus event, wired in Awake, leads to OnBonusPointsScored.
    /// </summary>
    private void OnBrickEmptied(int bonusPoints)
    {
        scoringModel.OnBrickEmptiedBonusPoints(bonusPoints);
    }

    /// <summary>
    /// Shows the group kill, sets darkZoneAllKill so the coming zone exit does not repeat the
    /// effects, leaves the dark visuals right away, and reports the group_kill achievement as 100
    /// out of 100.
    /// </summary>
    private void OnBonusPointsScored(int points)
    {
        scoringViewManager.DisplayGroupKill(points);
        darkZoneAllKill = true;
        EffectOfDarkZoneQuit();
        AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.group_kill, 100, 100);
    }

    #endregion

    #region PowerUp handling Methods

    /// <summary>
    /// The collected object's pooled PrefabType chooses which power-up the model adds.
    /// </summary>
    private void OnPowerUpCollected(GameObject powerUpObject)
    {
        powerUpsModel.AddPowerUp(powerUpObject.GetComponent<PoolableObject>().PrefabType);
    }

    /// <summary>
    /// Gives the power-up to the leader when there is one and shows its remaining duration on the
    /// panel. Bullet time also sets inBulletTime so Update starts easing the time coefficient.
    /// Every type, including types with no case, plays the pickup sound and a light haptic.
    /// </summary>
    public void ActivatePowerUpEffect(PoolableObject.Types powerUpType)
    {

        if (characterGroupController.Leader != null)
        {
            characterGroupController.Leader.AddPowerUp(powerUpType);
        }
        // Enable the Power Up Feedback on the User Interface Panel.
        switch (powerUpType)
        {
            case PoolableObject.Types.PowerUp_BulletTime:
                inBulletTime = true;
                var PU_bulletTimeFX = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bulletTime_Intro, false);
                PU_bulletTimeFX.GetComponent<SfxLauncher>().Play();
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.BulletTime, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_BulletTime));
                break;
            case PoolableObject.Types.PowerUp_MultipleShot:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.MultipleShot, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_MultipleShot));
                break;
            case PoolableObject.Types.PowerUp_TNT:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Tnt, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_TNT));
                break;
            case PoolableObject.Types.PowerUp_Guide:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Guide, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_Guide));
                break;
        }

        var PU_FX = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bonus_get, false);
        PU_FX.GetComponent<SfxLauncher>().Play();
        HapticPlugin.PrepareAndPlay(HapticPlugin.Type.Light);
        PU_FX.transform.SetParent(transform);
        PU_FX.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Refreshes the panel with the model's current duration for the type; other types are ignored.
    /// </summary>
    private void UpdatePowerUpEffect(PoolableObject.Types powerUpType)
    {
        // Update the Power Up Feedback on the User Interface Panel.
        switch (powerUpType)
        {
            case PoolableObject.Types.PowerUp_BulletTime:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.BulletTime, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_BulletTime));
                break;
            case PoolableObject.Types.PowerUp_MultipleShot:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.MultipleShot, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_MultipleShot));
                break;
            case PoolableObject.Types.PowerUp_TNT:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Tnt, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_TNT));
                break;
            case PoolableObject.Types.PowerUp_Guide:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Guide, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_Guide));
                break;
        }
    }

    /// <summary>
    /// Removes the power-up from the leader. Only bullet time needs more: clearing inBulletTime
    /// makes Update ease the coefficient back to 1, and the outro sound plays.
    /// </summary>
    private void OnPowerUpEffectTerminated(PoolableObject.Types terminatedPowerUpType)
    {
        if (characterGroupController.Leader != null)
        {
            characterGroupController.Leader.RemovePowerUp(terminatedPowerUpType);
        }
        switch (terminatedPowerUpType)
        {
            case PoolableObject.Types.PowerUp_BulletTime:
                inBulletTime = false;
                var PU_bulletTimeFX = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bulletTime_Outro, false);
                PU_bulletTimeFX.GetComponent<SfxLauncher>().Play();
                break;
        }
    }

    #endregion

    #region Tutorial Handling Methods

    /// <summary>
    /// Group projectile and jump events are forwarded to the tutorial's events, whether or not the
    /// tutorial is running.
    /// </summary>
    private void OnVikingProjectileFired()
    {
        tutorialManager.OnArrowShotEvent.Invoke();
    }

    private void OnPlayerJump()
    {
        tutorialManager.OnJumpShotEvent.Invoke();
    }

    /// <summary>
    /// Runs on each leader change so the combo feedback follows the new leader's transform.
    /// </summary>
    private void SetComboFeedbackPlayerRef()
    {
        scoringViewManager.GetComponentInChildren<ComboFeedback>().SetPlayerRef(characterGroupController.Leader.transform);
    }

    /// <summary>
    /// RemoveAllListeners clears every runtime listener on the old group and its leader, including
    /// any added elsewhere. The new group is then wired to this manager and selected. Dark-zone
    /// handlers are bound to the leader present at the time of the switch; a later leader change
    /// only updates the combo feedback.
    /// </summary>
    private void ChangeCurrentCharacterControllerGroup(CharacterGroupController newCharacterController)
    {
        characterGroupController.OnLeaderChangedEvent.RemoveAllListeners();
        characterGroupController.Leader.OnPlayerEnterDarkZoneEvent.RemoveAllListeners();
        characterGroupController.Leader.OnPlayerQuitDarkZoneEvent.RemoveAllListeners();
        characterGroupController.OnAllVikingsAreDeadEvent.RemoveAllListeners();
        characterGroupController.OnProjectileFiredEvent.RemoveAllListeners();
        characterGroupController.OnProjectileLostEvent.RemoveAllListeners();
        characterGroupController.OnPlayerJumpEvent.RemoveAllListeners();

        characterGroupController = newCharacterController;
        characterGroupController.OnLeaderChangedEvent.AddListener(SetComboFeedbackPlayerRef);
        characterGroupController.Leader.OnPlayerEnterDarkZoneEvent.AddListener(OnPlayerEnterDarkZone);
        characterGroupController.Leader.OnPlayerQuitDarkZoneEvent.AddListener(OnPlayerQuitDarkZone);
        characterGroupController.OnAllVikingsAreDeadEvent.AddListener(OnGameOver);
        characterGroupController.OnProjectileFiredEvent.AddListener(OnVikingProjectileFired);
        characterGroupController.OnProjectileLostEvent.AddListener(OnProjectileLost);
        characterGroupController.OnPlayerJumpEvent.AddListener(OnPlayerJump);

        characterGroupController.Select();
    }
    #endregion
    #region HUD Color ignore methods

    /// <summary>
    /// Entering a dark zone darkens the camera, switches the music layers and HUD colours, and
    /// flags the scoring view.
    /// </summary>
    void OnPlayerEnterDarkZone()
    {
        mainCameraEffect.GotoDark();
        loopLayerManager.EnterDarkZone();
        hudColorScript.ChangeHudColor(true);
        scoringViewManager.isInDarkZone = true;
    }

    /// <summary>
    /// Without a group kill in the zone, exit effects run here and the group-kill display shows 0.
    /// The flag is reset in both cases for the next zone.
    /// </summary>
    void OnPlayerQuitDarkZone()
    {
        if (!darkZoneAllKill)
        {
            EffectOfDarkZoneQuit();
            scoringViewManager.DisplayGroupKill(0);
        }
        darkZoneAllKill = false;
    }

    /// <summary>
    /// Shared exit path, also used by FinishGameOver and OnBonusPointsScored.
    /// </summary>
    private void EffectOfDarkZoneQuit()
    {
        mainCameraEffect.GotoIdle();
        loopLayerManager.QuitDarkZone();
        hudColorScript.ChangeHudColor(false);
        scoringViewManager.isInDarkZone = false;
    }
    #endregion

    #region MusicMultiplier

    /// <summary>
    /// The combo multiplier goes to the group and also picks the music layer, for example a
    /// multiplier of 3 sets layer 3.
    /// </summary>
    void OnMultiplierChanged(int multiplier)
    {
        characterGroupController.OnMultiplierChanged(multiplier);
        loopLayerManager.CurrentMusicLayer = multiplier;
    }
    #endregion

    public enum GameStatus
    {
        InMenu,
        InGame,
    }
}
