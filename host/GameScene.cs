/*
 * Builds the whole game scene in code, creating objects, adding components and filling their
 * serialized fields, with placeholder sprites and silent audio clips of fixed sizes and lengths.
 * Build is the entry point and runs in a fixed order: scene-wide managers, then cameras, then the
 * HUD, menus, characters, pools and world, then overlay canvases, and last the GameManager, which
 * gets references to what the earlier steps returned. Three static fields carry state from Build
 * into the helpers: the two layer indices and the arrow container. Small helpers create objects,
 * sprites, trigger colliders, silent clips and activation-only animation clips. Set writes fields
 * by reflection, including private ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lean;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game scene, built in code as the Unity editor would have saved it: the objects the scripts look up or hold in
/// serialized fields, wired together. Art is blank: sprites have a size only.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Key under which Register records Build.
    /// </summary>
    public const string Name = "Game";

    /// <summary>
    /// Layer indices looked up at the start of Build. Character and BuildPools read them later, so
    /// both must run after that lookup.
    /// </summary>
    private static int characterBodyLayer;
    private static int projectileLayer;
    /// <summary>
    /// One object shared by every bow built in Character. It has to exist before BuildCharacters
    /// runs, or each bow would get a null container.
    /// </summary>
    private static GameObject arrowContainer;

    public static void Register()
    {
        // Build is passed as a delegate and is not called here, so registering creates no objects.
        SceneManager.Register(Name, Build);
    }

    public static void Build()
    {
        // Read first, because BuildCharacters and BuildPools later stamp these indices onto the
        // viking bodies and the arrow prefab.
        characterBodyLayer = LayerMask.NameToLayer("CharacterBodyForDamage");
        projectileLayer = LayerMask.NameToLayer("EnemyProjectile");

        // Singletons that others read in their Awake or OnEnable come first.
        Add<GamePlayVariables>(Obj("GamePlayVariables"));
        // LeanTouch and LeanTouchController sit on the same object, so whatever finds one can
        // reach the other there.
        GameObject lean = Obj("LeanTouch");
        Add<LeanTouch>(lean);
        Add<LeanTouchController>(lean);
        Add<AchievementManager>(Obj("AchievementManager"));
        Add<PurchaseManager>(Obj("PurchaseManager"));
        // Kept so BuildPools can fill its pools later in this method.
        PoolManager poolManager = Add<PoolManager>(Obj("PoolManager"));
        Add<ChangeLanguageManager>(Obj("ChangeLanguageManager"));

        // Cameras: the game camera is named "MainCamera"; the menu camera shows the menu until the run starts.
        GameObject mainCamera = Obj("MainCamera", null, 5f, 2.5f, -10f);
        // Both cameras get the same tag. The game camera also holds CameraFollowPlayer and
        // CameraEffect.
        mainCamera.tag = "MainCamera";
        Camera gameCamera = Add<Camera>(mainCamera);
        Add<CameraFollowPlayer>(mainCamera);
        // A child of the camera, so it moves with it. Its local z of 10 plus the camera's -10 puts
        // it at world z 0, and its 17.8 by 10 sprite is sized in world units (see NewSprite).
        GameObject darkFilter = Obj("DarkFilter", mainCamera.transform, 0f, 0f, 10f);
        SpriteRenderer darkFilterSprite = Sprite(darkFilter, 17.8f, 10f);
        // Starts hidden. CameraEffect gets the renderer itself through its darkFilter field.
        darkFilterSprite.enabled = false;
        Set(Add<CameraEffect>(mainCamera), "darkFilter", darkFilterSprite);
        GameObject menuCamera = Obj("MenuCamera", null, 5f, 2.5f, -10f);
        menuCamera.tag = "MainCamera";
        Add<Camera>(menuCamera);
        // Must exist before BuildCharacters, which hands it to every bow.
        arrowContainer = Obj("ArrowContainer");

        // The HUD is built early because HudColorManager and MenuManager below take its text
        // fields and the view itself.
        ScoringViewManager scoringView = BuildHud(gameCamera);
        EndScreen endScreen = BuildEndScreen();
        MenuShop shop = BuildShop();
        MenuManager menu = BuildMenu(scoringView, menuCamera);
        // Slots are placed under the menu's transform, so the menu has to be built first.
        CharacterSelect characterSelect = BuildCharacters(menu.transform);
        BuildPools(poolManager);
        // The out parameter carries the tutorial spawner to BuildTutorial, which runs further
        // down.
        WorldStateController world = BuildWorld(out TutorialBrickSpawner tutorialBrickSpawner);

        // Made inactive before BuildPauseMenu adds PauseHandler and the pause button to it.
        GameObject pauseCanvas = Obj("PauseCanvas", null, 0f, 0f, 0f, true);
        pauseCanvas.SetActive(false);
        PauseMenu pauseMenu = BuildPauseMenu(out PauseHandler pauseHandler, pauseCanvas);
        GameObject powerUpCanvas = Obj("PowerUpCanvas", null, 0f, 0f, 0f, true);
        PowerUpPanel powerUpPanel = BuildPowerUpPanel(powerUpCanvas);
        // Deactivated only after the panel, icons and time texts are attached.
        powerUpCanvas.SetActive(false);
        GameObject reviveCanvas = BuildReviveMenu();
        GameObject objectiveCanvas = BuildObjectives();

        GameObject groundObject = Obj("NoFallGround");
        NoFallGround noFallGround = Add<NoFallGround>(groundObject);
        ParallaxController parallax = BuildParallax();
        LoopLayerManager music = BuildMusic();

        GameObject managers = Obj("GameManager");
        Add<AudioSource>(managers);
        // Six rising thresholds, starting at 0.
        Set(Add<PerformanceLevel>(managers), "levelThresholds", new List<int> { 0, 10, 20, 30, 40, 60 });
        Add<ScoringModel>(managers);
        Add<PowerUpsModel>(managers);
        Add<GameManagerCheatMode>(managers);
        HudColorManager hudColor = Add<HudColorManager>(managers);
        // The three HUD texts are passed as one list. They must already be filled in by BuildHud,
        // or the list would hold nulls.
        Set(hudColor, "hudGraphics", new List<Graphic> { scoringView.scoreText, scoringView.lvlText, scoringView.coinText });
        Set(hudColor, "darkZoneColor", new Color(0.6f, 0.6f, 1f));
        // Adds TutorialManager to the same managers object ahead of GameManager, and needs the
        // spawner made by BuildWorld.
        BuildTutorial(managers, tutorialBrickSpawner);
        // Added last, once every object it refers to exists. Each Set below throws
        // MissingFieldException if GameManager or its base classes have no field of that name.
        GameManager gameManager = Add<GameManager>(managers);
        Set(gameManager, "powerUpPanel", powerUpPanel);
        Set(gameManager, "noFallGround", noFallGround);
        // The first CharacterGroupController found under the select root. The root has none of its
        // own, and the OldMan slot has no group.
        Set(gameManager, "characterGroupController", characterSelect.GetComponentInChildren<CharacterGroupController>());
        Set(gameManager, "worldStateController", world);
        Set(gameManager, "parallaxController", parallax);
        Set(gameManager, "scoringViewManager", scoringView);
        Set(gameManager, "pauseHandler", pauseHandler);
        Set(gameManager, "pauseMenu", pauseMenu);
        Set(gameManager, "loopLayerManager", music);
        Set(gameManager, "characterSelect", characterSelect);
        Set(gameManager, "pauseCanvasGO", pauseCanvas);
        Set(gameManager, "powerUpCanvasGO", powerUpCanvas);
        Set(gameManager, "reviveCanvasGO", reviveCanvas);
        Set(gameManager, "objectiveCanvasGO", objectiveCanvas);
    }

    // ----------------------------------------------------------------- HUD, menus and screens

    private static ScoringViewManager BuildHud(Camera gameCamera)
    {
        // The HUD root gets a RectTransform. The coin block and the combo and shot children are UI
        // objects under it.
        GameObject hud = Obj("ScoringUI", null, 0f, 0f, 0f, true);
        hud.tag = "ScoringUI";
        ScoringViewManager view = Add<ScoringViewManager>(hud);
        // Two animators: one on the HUD root that drives the score text, and one on the coin block
        // that drives the not-enough message.
        view.animator = Add<Animator>(hud);
        view.scoreText = UIText("ScoreText", hud.transform);
        // The score text starts inactive. Only the ShowScore clips turn it on.
        view.scoreText.gameObject.SetActive(false);
        view.lvlText = UIText("LvlText", hud.transform);
        GameObject coin = Obj("Coins", hud.transform, 0f, 0f, 0f, true);
        view.coinAnimator = Add<Animator>(coin);
        view.coinText = UIText("CoinText", coin.transform);
        view.gainedCoinText = UIText("GainedCoinText", coin.transform);
        // Only this text gets a translation key. The other HUD texts have no TranslationByKey.
        GameObject notEnough = UIText("NotEnoughText", coin.transform, "NotEnoughCoins").gameObject;
        notEnough.SetActive(false);
        // Both keys fall on one curve, so NotEnoughText turns on at 0 s and off at 1.5 s.
        view.coinAnimator.AddClip("NotEnough", Clip(Key("NotEnoughText", 0f, true), Key("NotEnoughText", 1.5f, false)));
        // The score shows once a run starts, and the HUD coin counter then counts the run's coins.
        AnimationClip showScore = Clip(Key("ScoreText", 0f, true));
        // The event fires 0.1 s into the clip. ShowScore and ShowScoreDirect share this one clip
        // object, event included.
        showScore.AddEvent(Event("ResetCoinInHudAnimationEvent", 0.1f));
        view.animator.AddClip("ShowScore", showScore);
        view.animator.AddClip("ShowScoreDirect", showScore);
        // Hide and Reset are two separate clips with the same single key: ScoreText off at 0 s.
        view.animator.AddClip("Hide", Clip(Key("ScoreText", 0f, false)));
        view.animator.AddClip("Reset", Clip(Key("ScoreText", 0f, false)));
        Set(view, "_cam", gameCamera);
        // Available because the coin object was made with ui set, which gives it a RectTransform.
        Set(view, "_coinRect", coin.GetComponent<RectTransform>());

        GameObject combo = Obj("ComboFeedback", hud.transform, 0f, 0f, 0f, true);
        Text comboText = UIText("ComboText", combo.transform);
        // Only the Text component is disabled; its object stays active.
        comboText.enabled = false;
        Set(Add<ComboFeedback>(combo), "comboText", comboText);

        GameObject historic = Obj("ShotHistoric", hud.transform, 0f, 0f, 0f, true);
        ShotHistoric shotHistoric = Add<ShotHistoric>(historic);
        GameObject container = Obj("ShotHistoricContainer", historic.transform, 0f, 0f, 0f, true);
        // Rows added under this container are stacked 40 units apart.
        Add<VerticalLayoutGroup>(container).spacing = 40f;
        shotHistoric.containerTransform = container.transform;
        // Built with no parent, apart from the HUD, and then handed to Engine.MakePrefab as the
        // row template.
        GameObject detail = Obj("ShotDetail", null, 0f, 0f, 0f, true);
        Add<Image>(Obj("HeadShotIcon", detail.transform, 0f, 0f, 0f, true));
        UIText("Label", detail.transform);
        Add<ShotDetail>(detail);
        shotHistoric.shotDetailPrefab = Engine.MakePrefab(detail);
        return view;
    }

    private static EndScreen BuildEndScreen()
    {
        GameObject screen = Obj("EndScreen", null, 0f, 0f, 0f, true);
        // The animator is added with no clips.
        Add<Animator>(screen);
        EndScreen endScreen = Add<EndScreen>(screen);
        Transform t = screen.transform;
        Set(endScreen, "scoreText", UIText("EndScoreText", t));
        Set(endScreen, "bestScoreText", UIText("BestScoreText", t));
        Set(endScreen, "newBestText", UIText("NewBestText", t));
        Set(endScreen, "runCoinText", UIText("RunCoinText", t));
        Set(endScreen, "totalCoinText", UIText("TotalCoinText", t));
        // Five stat texts in a fixed order: kill, head, special, distance, combo.
        Set(endScreen, "statTexts", new[] { UIText("KillStat", t), UIText("HeadStat", t), UIText("SpecialStat", t), UIText("DistanceStat", t), UIText("ComboStat", t) });
        Set(endScreen, "objectiveTexts", new[] { UIText("EndObjective1", t), UIText("EndObjective2", t), UIText("EndObjective3", t) });
        Set(endScreen, "levelText", UIText("EndLvlText", t));
        Set(endScreen, "newCharacterText", UIText("NewCharacterText", t));
        // Both buttons get translated labels through UIButton. No click listeners are added here.
        Set(endScreen, "restartButton", UIButton("RestartButton", t, "Restart"));
        Set(endScreen, "quitButton", UIButton("QuitButton", t, "Quit"));
        return endScreen;
    }

    private static MenuShop BuildShop()
    {
        GameObject shopObject = Obj("Shop", null, 0f, 0f, 0f, true);
        // The shop gets a Canvas of its own in addition to being a UI object.
        Add<Canvas>(shopObject);
        Animator shopAnimator = Add<Animator>(shopObject);
        // This clip has no curves and holds only the two events, both at 0.3 s.
        AnimationClip hide = new AnimationClip();
        hide.AddEvent(Event("LaunchMenuAnimationEvent", 0.3f));
        hide.AddEvent(Event("DesableGameObject", 0.3f));
        shopAnimator.AddClip("Hide", hide);
        MenuShop shop = Add<MenuShop>(shopObject);
        Transform t = shopObject.transform;
        UIText("ShopTitle", t, "Shop");

        // The card template is built unparented with a Button, three texts and an icon, and is
        // then passed to Engine.MakePrefab.
        GameObject card = Obj("ShopCard", null, 0f, 0f, 0f, true);
        ShopCard shopCard = Add<ShopCard>(card);
        shopCard.button = Add<Button>(card);
        Set(shopCard, "titleText", UIText("Title", card.transform));
        Set(shopCard, "descriptionText", UIText("Description", card.transform));
        Set(shopCard, "priceText", UIText("Price", card.transform));
        Set(shopCard, "iconImage", Add<Image>(Obj("Icon", card.transform, 0f, 0f, 0f, true)));
        Set(shop, "_cardShopPrefab", Engine.MakePrefab(card));
        // Cards are meant to go under this child of the shop.
        Set(shop, "_cardShopContainer", Obj("Cards", t, 0f, 0f, 0f, true).transform);
        var articles = new List<MenuShop.ShopArticle>();
        // Six articles, in this order.
        foreach (MenuShop.ShopArticleType type in new[] { MenuShop.ShopArticleType.TntUpgrade, MenuShop.ShopArticleType.TripleUpgrade,
            MenuShop.ShopArticleType.GuideUprade, MenuShop.ShopArticleType.RewardedVideo, MenuShop.ShopArticleType.CoinDoubler, MenuShop.ShopArticleType.AdsRemover })
        {
            // Keys are built from the type name. GuideUprade is the one exception and uses
            // "GuideUpgrade", so it gets "GuideUpgradeTitle"; TntUpgrade gets "TntUpgradeTitle"
            // and "TntUpgradeDescription".
            string key = type == MenuShop.ShopArticleType.GuideUprade ? "GuideUpgrade" : type.ToString();
            // Every article starts available, with a 1 by 1 placeholder icon.
            articles.Add(new MenuShop.ShopArticle { type = type, iconSprite = NewSprite(1f, 1f), titleKey = key + "Title", descriptionKey = key + "Description", available = true });
        }
        Set(shop, "_articles", articles);
        shop.backButton = UIButton("ShopBackButton", t, "Back");
        // The back button's listener is added here, unlike the menu and end screen buttons.
        shop.backButton.onClick.AddListener(shop.OnClickBackButton);

        GameObject confirm = Obj("ConfirmPopup", t, 0f, 0f, 0f, true);
        Animator confirmAnimator = Add<Animator>(confirm);
        // An empty path points at the popup object itself, so Hide turns the whole popup off 0.3 s
        // in.
        confirmAnimator.AddClip("Hide", Clip(Key("", 0.3f, false)));
        UIText("ConfirmText", confirm.transform, "ConfirmPurchase");
        shop.popUpIcon = Add<Image>(Obj("PopUpIcon", confirm.transform, 0f, 0f, 0f, true));
        Button yes = UIButton("YesButton", confirm.transform, "Yes");
        yes.onClick.AddListener(shop.ConfirmBuy);
        // "No" only fires the Hide trigger. "Yes" calls ConfirmBuy on the shop.
        UIButton("NoButton", confirm.transform, "No").onClick.AddListener(() => confirmAnimator.SetTrigger("Hide"));
        // The popup starts hidden once its parts are attached.
        confirm.SetActive(false);
        Set(shop, "_confirmPopUpAnimator", confirmAnimator);
        Set(shop, "_yesButton", yes);

        GameObject info = Obj("InfoPopup", t, 0f, 0f, 0f, true);
        Animator infoAnimator = Add<Animator>(info);
        // Same self-hiding clip as the confirm popup.
        infoAnimator.AddClip("Hide", Clip(Key("", 0.3f, false)));
        Set(shop, "_infoPopupText", UIText("InfoText", info.transform));
        Button ok = UIButton("OkButton", info.transform, "Ok");
        ok.onClick.AddListener(shop.OnClickOk);
        // Also starts hidden. The shop gets the text, animator and OK button.
        info.SetActive(false);
        Set(shop, "_infoPopUpAnimator", infoAnimator);
        Set(shop, "_okButton", ok);
        return shop;
    }

    private static MenuManager BuildMenu(ScoringViewManager scoringView, GameObject menuCamera)
    {
        GameObject menuObject = Obj("Menu", null, 0f, 0f, 0f, true);
        MenuManager menu = Add<MenuManager>(menuObject);
        Transform t = menuObject.transform;
        // A text with only a translation key; no script holds it.
        UIText("TouchToStartText", t, "TouchToStart");
        Set(menu, "startButton", UIButton("StartButton", t, "Start"));
        Set(menu, "shopButton", UIButton("ShopButton", t, "Shop"));
        Set(menu, "menuCamera", menuCamera);
        // The death flash stays on screen when the menu is hidden.
        GameObject flash = Obj("Flash", null, 0f, 0f, 0f, true);
        // The image starts inactive. The Flash clip shows it at 0 s and hides it at 0.3 s.
        Add<Image>(Obj("DeathFlash", flash.transform, 0f, 0f, 0f, true)).gameObject.SetActive(false);
        Animator flashAnimator = Add<Animator>(flash);
        flashAnimator.AddClip("Flash", Clip(Key("DeathFlash", 0f, true), Key("DeathFlash", 0.3f, false)));
        Set(menu, "flashAnimator", flashAnimator);
        Set(menu, "scoringViewManager", scoringView);

        // The boat of the menu and its long intro, whose clip drives IntroAnimation.
        GameObject boat = Obj("Boat", t, -2f, -1.5f);
        Sprite(boat, 6f, 2f);
        IntroAnimation intro = Add<IntroAnimation>(boat);
        // Two Spine skeletons on child objects. IntroAnimation holds both.
        intro.baseSkeleton = Add<SkeletonAnimation>(Obj("BoatBase", boat.transform));
        intro.sailSkeleton = Add<SkeletonAnimation>(Obj("BoatSail", boat.transform));
        Animator introAnimator = Add<Animator>(boat);
        // A clip with only events: LaunchRunBoat at 0 s, LaunchIdleBoat at 3 s, LongIntroFinished
        // at 4 s.
        AnimationClip longIntro = new AnimationClip();
        longIntro.AddEvent(Event("LaunchRunBoat", 0f));
        longIntro.AddEvent(Event("LaunchIdleBoat", 3f));
        longIntro.AddEvent(Event("LongIntroFinished", 4f));
        introAnimator.AddClip("LongIntro", longIntro);
        // The short version only fires LaunchIdleBoat, at 0 s.
        AnimationClip shortIntro = new AnimationClip();
        shortIntro.AddEvent(Event("LaunchIdleBoat", 0f));
        introAnimator.AddClip("ShortIntro", shortIntro);
        Set(menu, "introAnimator", introAnimator);
        return menu;
    }

    private static CharacterSelect BuildCharacters(Transform menu)
    {
        // The root has no parent. The vikings go under it, and their UI slots go under the menu.
        GameObject root = Obj("CharacterSelect");
        CharacterSelect characterSelect = Add<CharacterSelect>(root);
        // Four slots in this order. Nott, Crossbow and Berserk each get a pool type and a group;
        // Berserk is the only one built with BerserkerCharacterStateController. OldMan has no
        // type, so it gets no group.
        characterSelect.characters = new List<CharacterSelectable>
        {
            Character("Nott", PoolableObject.Types.Viking_Nott, false, root.transform, menu),
            Character("Crossbow", PoolableObject.Types.Viking_Crossbow, false, root.transform, menu),
            Character("Berserk", PoolableObject.Types.Viking_Berserk, true, root.transform, menu),
            Character("OldMan", null, false, root.transform, menu)
        };
        return characterSelect;
    }

    /// <summary>
    /// One slot of the character select: its group and archer (none for the slot waiting for an update) and its
    /// menu button, objective count and cursor, driven by the slot's canvas animator.
    /// </summary>
    private static CharacterSelectable Character(string name, PoolableObject.Types? type, bool berserk, Transform parent, Transform menu)
    {
        // A UI slot under the menu, with its own animator. The animator's clips switch the slot's
        // children by name.
        GameObject slot = Obj(name + "Slot", menu, 0f, 0f, 0f, true);
        Animator slotAnimator = Add<Animator>(slot);
        Text count = UIText(name + "ObjCount", slot.transform);
        UIText("QuestionMark", slot.transform, "QuestionMark").gameObject.SetActive(false);
        // The no-type slot gets the "ComingSoon" hint; the others get "UnlockHint". Both start
        // inactive.
        UIText(name + "Hint", slot.transform, type == null ? "ComingSoon" : "UnlockHint").gameObject.SetActive(false);
        slotAnimator.AddClip("locked=false", Clip(Key(name + "ObjCount", 0f, false)));
        // Hides the objective count and shows the question mark, both at 0 s.
        slotAnimator.AddClip("update=true", Clip(Key(name + "ObjCount", 0f, false), Key("QuestionMark", 0f, true)));
        // Shows the hint at 0 s and hides it at 2 s.
        slotAnimator.AddClip("Objective", Clip(Key(name + "Hint", 0f, true), Key(name + "Hint", 2f, false)));
        UIText(name + "Selected", slot.transform, "Selected").gameObject.SetActive(false);
        slotAnimator.AddClip("selected=true", Clip(Key(name + "Selected", 0f, true)));
        slotAnimator.AddClip("selected=false", Clip(Key(name + "Selected", 0f, false)));
        // Cursor image passed to the selectable as _cursor.
        Image cursor = Add<Image>(Obj("Cursor", slot.transform, 0f, 0f, 0f, true));

        GameObject viking;
        CharacterGroupController group = null;
        var renders = new List<GameObject>();
        // With no type, the viking is a bare object under the select root: no group, no body, and
        // no state controllers.
        if (type == null)
        {
            viking = Obj("Viking_" + name, parent);
        }
        else
        {
            GameObject groupObject = Obj("Group_" + name, parent);
            group = Add<CharacterGroupController>(groupObject);
            // Placed 1 unit below its group.
            viking = Obj("Viking_" + name, groupObject.transform, 0f, -1f);
            // The layer index comes from the static field set at the start of Build.
            viking.layer = characterBodyLayer;
            Add<PoolableObject>(viking).PrefabType = type.Value;
            Add<Animator>(viking);
            // Trigger box 0.8 by 1.4 with offset 0.7, so it runs from y 0 to 1.4 in the viking's
            // space. The render child at y 0.7 sits at its centre.
            Box(viking, 0.8f, 1.4f, 0f, 0.7f);
            Add<CharacterTakeDamage>(viking);
            ArcherBowScript bow = Add<ArcherBowScript>(viking);
            Set(bow, "arrowType", PoolableObject.Types.Arrow);
            // Every bow gets the same shared container object.
            Set(bow, "arrowContainer", arrowContainer);
            ArcherBowStateController bowState = Add<ArcherBowStateController>(viking);
            GameObject guide = Obj("Guide", viking.transform);
            Sprite(guide, 0.3f, 0.3f);
            // The guide starts hidden. ArcherBowStateController holds it.
            guide.SetActive(false);
            Set(bowState, "guide", guide);
            // The Berserker type is stored as ArcherCharacterStateController, so it must derive
            // from it.
            ArcherCharacterStateController archer = berserk ? Add<BerserkerCharacterStateController>(viking) : Add<ArcherCharacterStateController>(viking);
            archer.ArcherBowStateController = bowState;
            GameObject render = Obj("Render_" + name, viking.transform, 0f, 0.7f);
            Sprite(render, 0.8f, 1.4f);
            // The render child starts inactive and is listed in renderGameObjects.
            render.SetActive(false);
            renders.Add(render);
            // One type and one controller, at the same index.
            Set(group, "VikingsRefList", new[] { type.Value });
            Set(group, "Vikings", new List<GenericCharacterStateController> { archer });
        }

        CharacterSelectable selectable = Add<CharacterSelectable>(viking);
        // Only typed slots have a GenericCharacterStateController. For OldMan, GetComponent would
        // find none and the assignment would throw.
        if (type != null)
            viking.GetComponent<GenericCharacterStateController>().characterSelectableScript = selectable;
        // For the untyped slot the render list is empty and the group is null.
        Set(selectable, "renderGameObjects", renders);
        Set(selectable, "scriptsGameObjects", new List<GameObject> { viking });
        Set(selectable, "characterGroupControllerScript", group);
        Set(selectable, "_canvasAnimator", slotAnimator);
        Set(selectable, "_textObjCount", count);
        Set(selectable, "_cursor", cursor);
        // The button label's translation key is the slot name itself, for example "Nott".
        selectable.vikingButton = UIButton(name + "Button", slot.transform, name);
        return selectable;
    }

    private static PauseMenu BuildPauseMenu(out PauseHandler pauseHandler, GameObject pauseCanvas)
    {
        // PauseHandler and the pause button go on the pause canvas, which Build has already made
        // inactive.
        pauseHandler = Add<PauseHandler>(pauseCanvas);
        Set(pauseHandler, "pauseButton", UIButton("PauseButton", pauseCanvas.transform, "Pause"));

        // A separate root canvas. It is hidden after its fields are filled, and PauseHandler holds
        // it as pauseMenuObject.
        GameObject menuObject = Obj("PauseMenu", null, 0f, 0f, 0f, true);
        Add<Canvas>(menuObject);
        PauseMenu pauseMenu = Add<PauseMenu>(menuObject);
        Transform t = menuObject.transform;
        UIText("PauseTitle", t, "Pause");
        Set(pauseMenu, "pauseHandler", pauseHandler);
        Set(pauseMenu, "resumeButton", UIButton("ResumeButton", t, "Resume"));
        Set(pauseMenu, "backButton", UIButton("BackButton", t, "Back"));
        Set(pauseMenu, "statsText", UIText("RunStats", t));
        // Three objective texts, like the end screen and the objective canvas.
        Set(pauseMenu, "objectiveTexts", new[] { UIText("PauseObjective1", t), UIText("PauseObjective2", t), UIText("PauseObjective3", t) });
        menuObject.SetActive(false);
        Set(pauseHandler, "pauseMenuObject", menuObject);

        // The debug panel is a child of the pause menu. PauseHandler holds its text and its three
        // buttons, and the panel starts inactive.
        GameObject debug = Obj("DebugPanel", t, 0f, 0f, 0f, true);
        Set(pauseHandler, "debugPanel", debug);
        Set(pauseHandler, "debugText", UIText("DebugText", debug.transform));
        Set(pauseHandler, "invincibleButton", UIButton("InvincibleButton", debug.transform, "Invincible"));
        Set(pauseHandler, "difficultyButton", UIButton("DifficultyButton", debug.transform, "Difficulty"));
        Set(pauseHandler, "comboButton", UIButton("ComboButton", debug.transform, "Combo"));
        debug.SetActive(false);
        return pauseMenu;
    }

    private static PowerUpPanel BuildPowerUpPanel(GameObject canvas)
    {
        PowerUpPanel panel = Add<PowerUpPanel>(canvas);
        var icons = new List<GameObject>();
        var times = new List<Text>();
        // One icon and one time text per power-up name, in the order Enum.GetNames returns them.
        // Entry i in icons and entry i in timeTexts belong to the same power-up.
        foreach (string powerUp in Enum.GetNames(typeof(PowerUpPanel.PowerUpTypes)))
        {
            GameObject icon = Obj(powerUp + "Icon", canvas.transform, 0f, 0f, 0f, true);
            Add<Image>(icon);
            // The label's translation key is the enum name itself.
            UIText(powerUp + "Label", icon.transform, powerUp);
            icon.SetActive(false);
            icons.Add(icon);
            Text time = UIText(powerUp + "Time", canvas.transform);
            // Time texts sit directly on the canvas, not under their icons, and start with the
            // Text disabled.
            time.enabled = false;
            times.Add(time);
        }
        Set(panel, "icons", icons);
        Set(panel, "timeTexts", times);
        return panel;
    }

    private static GameObject BuildReviveMenu()
    {
        // Root UI canvas with ReviveMenu. Its texts and buttons are children, and it starts
        // inactive.
        GameObject canvas = Obj("ReviveCanvas", null, 0f, 0f, 0f, true);
        ReviveMenu revive = Add<ReviveMenu>(canvas);
        Set(revive, "offerText", UIText("ReviveOfferText", canvas.transform));
        Set(revive, "countdownText", UIText("ReviveCountdown", canvas.transform));
        Set(revive, "acceptButton", UIButton("ReviveButton", canvas.transform, "ReviveAccept"));
        Set(revive, "refuseButton", UIButton("NoThanksButton", canvas.transform, "ReviveRefuse"));
        canvas.SetActive(false);
        return canvas;
    }

    private static GameObject BuildObjectives()
    {
        GameObject canvas = Obj("ObjectiveCanvas", null, 0f, 0f, 0f, true);
        ObjectivesManager objectives = Add<ObjectivesManager>(canvas);
        // Counters: 0 kill, 1 head, 2 special, 3 distance, 4 combo, 5 jump, 6 quick, 7 reverse, 8 close, 9 long, 10 group kill.
        Set(objectives, "objectives", new List<Objective>
        {
            Objective("ObjKill", 0, 1), Objective("ObjDistance", 3, 20), Objective("ObjHead", 1, 1),
            Objective("ObjCombo", 4, 2), Objective("ObjJump", 5, 1), Objective("ObjKill", 0, 5),
            Objective("ObjGroupKill", 10, 1), Objective("ObjLong", 9, 1), Objective("ObjDistance", 3, 100)
        });
        // Three text slots for the nine objectives.
        Set(objectives, "objectiveTexts", new[] { UIText("Objective1", canvas.transform), UIText("Objective2", canvas.transform), UIText("Objective3", canvas.transform) });
        canvas.SetActive(false);
        return canvas;
    }

    private static Objective Objective(string labelKey, int counterIndex, int target)
    {
        // Packs the three values into a new Objective and does nothing else.
        return new Objective { labelKey = labelKey, counterIndex = counterIndex, target = target };
    }

    private static ParallaxController BuildParallax()
    {
        GameObject parallaxObject = Obj("Parallax");
        ParallaxController parallax = Add<ParallaxController>(parallaxObject);
        // Hills at z 20, behind the z 0 world, with a 40 by 4 sprite. The layer entry gets width
        // 20 and speedFactor 0.3.
        GameObject hills = Obj("Hills", parallaxObject.transform, 0f, 0f, 20f);
        Sprite(hills, 40f, 4f);
        Set(parallax, "layers", new List<ParallaxController.ParallaxLayer> { new ParallaxController.ParallaxLayer { layer = hills.transform, speedFactor = 0.3f, width = 20f } });
        return parallax;
    }

    private static LoopLayerManager BuildMusic()
    {
        GameObject musicObject = Obj("Music");
        LoopLayerManager music = Add<LoopLayerManager>(musicObject);
        var layers = new List<AudioSource>();
        // Four layers, Music0 to Music3, each a silent 30 s clip. The dark-zone layer is separate.
        for (int i = 0; i < 4; i++)
            layers.Add(Audio(Obj("MusicLayer" + i, musicObject.transform), "Music" + i, 30f));
        Set(music, "musicLayers", layers);
        Set(music, "darkZoneLayer", Audio(Obj("MusicDarkZone", musicObject.transform), "MusicDarkZone", 30f));
        return music;
    }

    private static void BuildTutorial(GameObject managers, TutorialBrickSpawner tutorialBrickSpawner)
    {
        TutorialManager tutorial = Add<TutorialManager>(managers);
        // Two tutorial canvases. Only CanvasTuto gets children here; the TVOS canvas stays empty.
        GameObject tvos = Obj("CanvasTutoTVOS", null, 0f, 0f, 0f, true);
        GameObject canvas = Obj("CanvasTuto", null, 0f, 0f, 0f, true);
        Transform t = canvas.transform;
        Set(tutorial, "_canvasTutoTVOS", tvos);
        Set(tutorial, "_canvasTuto", canvas);
        Set(tutorial, "_tutorialBrickSpawnerScript", tutorialBrickSpawner);
        // Short silent clips: 0.2 s and 0.5 s.
        Set(tutorial, "_clickSfx", Audio(Obj("TutoClickSfx", t), "TutoClick", 0.2f));
        Set(tutorial, "_deathSFX", Audio(Obj("TutoDeathSfx", t), "TutoDeath", 0.5f));

        // One instruction per phase; the tutorial animator shows the one of the phase entered, or the hit message.
        GameObject panel = Obj("TutorialPanel", t, 0f, 0f, 0f, true);
        Animator tutorialAnimator = Add<Animator>(panel);
        // Texts Tuto1 to Tuto9, each using its own name as its key, all starting inactive.
        for (int phase = 1; phase <= 9; phase++)
            UIText("Tuto" + phase, panel.transform, "Tuto" + phase).gameObject.SetActive(false);
        UIText("TutoHit", panel.transform, "TutoHit").gameObject.SetActive(false);
        // Ten slots so that index equals phase number. Slot 0 stays null.
        var phaseClips = new AnimationClip[10];
        for (int phase = 1; phase <= 9; phase++)
        {
            // Each phase clip first hides TutoHit, then gets a curve for every instruction. For
            // phase 3, Tuto3 gets 1 and Tuto1, Tuto2 and Tuto4 to Tuto9 get 0.
            AnimationClip clip = phaseClips[phase] = Clip(Key("TutoHit", 0f, false));
            for (int other = 1; other <= 9; other++)
                clip.SetCurve("Tuto" + other, typeof(GameObject), "m_IsActive", AnimationCurve.Linear(0f, other == phase ? 1f : 0f, 0f, other == phase ? 1f : 0f));
            tutorialAnimator.AddClip("phase=" + phase, clip);
        }
        // The shoot and jump instructions show their hint loop and modal panel; the next phase, a skip and the end
        // of the tutorial hide them.
        phaseClips[3].AddEvent(Event("ShowShootLoop", 0f));
        // The int parameter 1 or 0 goes to the event's intParameter.
        phaseClips[3].AddEvent(Event("SetLeftModal", 0f, 1));
        phaseClips[4].AddEvent(Event("HideShootLoop", 0f));
        phaseClips[4].AddEvent(Event("SetLeftModal", 0f, 0));
        phaseClips[6].AddEvent(Event("ShowJumpLoop", 0f));
        phaseClips[6].AddEvent(Event("SetRightModal", 0f, 1));
        phaseClips[7].AddEvent(Event("HideJumpLoop", 0f));
        phaseClips[7].AddEvent(Event("SetRightModal", 0f, 0));
        // The empty path points at the panel, which holds the animator, so Skip hides the whole
        // panel.
        AnimationClip skipClip = Clip(Key("", 0f, false));
        // Phase 9 and Skip both end with HideAllLoop and SetBothModal(0).
        foreach (AnimationClip clip in new[] { phaseClips[9], skipClip })
        {
            clip.AddEvent(Event("HideAllLoop", 0f));
            clip.AddEvent(Event("SetBothModal", 0f, 0));
        }
        tutorialAnimator.AddClip("Hit", Clip(Key("TutoHit", 0f, true)));
        // Next only hides the hit message. The phase clips switch the instruction texts
        // themselves.
        tutorialAnimator.AddClip("Next", Clip(Key("TutoHit", 0f, false)));
        tutorialAnimator.AddClip("Skip", skipClip);
        Set(tutorial, "_tutorialAnimator", tutorialAnimator);

        Set(tutorial, "_arrowIconsAnimator", Add<Animator>(Obj("ArrowIcons", t, 0f, 0f, 0f, true)));
        Set(tutorial, "_jumpIconsAnimator", Add<Animator>(Obj("JumpIcons", t, 0f, 0f, 0f, true)));
        Set(tutorial, "_touchIconAnimator", Add<Animator>(Obj("TouchIcon", t, 0f, 0f, 0f, true)));
        Set(tutorial, "_leftTouchIconAnimator", Add<Animator>(Obj("LeftTouchIcon", t, 0f, 0f, 0f, true)));
        Animator leftLoop = Add<Animator>(Obj("LeftLoop", t, 0f, 0f, 0f, true));
        Animator rightLoop = Add<Animator>(Obj("RightLoop", t, 0f, 0f, 0f, true));
        // These two animators get the hint-loop clips below, and TutorialMobileAnimationEvent also
        // holds them.
        Set(tutorial, "_leftLoopAnimator", leftLoop);
        Set(tutorial, "_rightLoopAnimator", rightLoop);
        // Next waits for each phase's delay (and goes with the panel on a skip).
        Button next = UIButton("NextButton", panel.transform, "Next");
        // Only the Button component is disabled; its object stays active.
        next.enabled = false;
        Button skip = UIButton("SkipButton", t, "Skip");
        Add<Animator>(skip.gameObject);
        Set(tutorial, "_nextButton", next);
        Set(tutorial, "_skipButton", skip);

        GameObject modal = Obj("Modal", t, 0f, 0f, 0f, true);
        // Tagged "Modal". The left and right modal animators are its children.
        modal.tag = "Modal";
        Animator leftModal = Add<Animator>(Obj("LeftModal", modal.transform, 0f, 0f, 0f, true));
        Animator rightModal = Add<Animator>(Obj("RightModal", modal.transform, 0f, 0f, 0f, true));
        // The hint loops and the modal panels show a sprite while visible (the right panel once the modal is centred
        // on the camera).
        var hints = new Dictionary<Animator, GameObject>
        {
            { leftLoop, Obj("ShootLoop", leftLoop.transform, -1f, 2f) },
            { rightLoop, Obj("JumpLoop", rightLoop.transform, 10f, 2f) },
            { leftModal, Obj("LeftModalPanel", leftModal.transform, 0f, 3f) },
            { rightModal, Obj("RightModalPanel", rightModal.transform, 4.5f, 3f) }
        };
        // Each hint object is a direct child of its animator, so its name works as the clip path.
        // Renaming the objects without the paths would break the clips.
        foreach (KeyValuePair<Animator, GameObject> hint in hints)
        {
            Sprite(hint.Value, 2f, 2f);
            hint.Value.SetActive(false);
            // visible=true turns the hint object on at 0 s; visible=false turns it off.
            hint.Key.AddClip("visible=true", Clip(Key(hint.Value.name, 0f, true)));
            hint.Key.AddClip("visible=false", Clip(Key(hint.Value.name, 0f, false)));
        }
        // Added to the panel, the same object as the tutorial animator. In Unity, that animator's
        // clip events (ShowShootLoop, SetLeftModal and the rest) are sent to components on its own
        // object.
        TutorialMobileAnimationEvent modalEvents = Add<TutorialMobileAnimationEvent>(panel);
        Set(modalEvents, "_fullButton", next);
        Set(modalEvents, "_shootLoopAnimator", leftLoop);
        Set(modalEvents, "_jumpLoopAnimator", rightLoop);

        GameObject touchFeedback = Obj("TouchFeedback", t, 0f, 0f, 0f, true);
        tutorial.touchFeedback = Add<TouchFeedback>(touchFeedback);
        Set(tutorial.touchFeedback, "feedbackImage", Add<Image>(Obj("TouchFeedbackImage", touchFeedback.transform, 0f, 0f, 0f, true)));

        // The tutorial spike is built with no parent and is then given to Engine.MakePrefab.
        Set(tutorial, "spikeTutoPrefab", Engine.MakePrefab(Spike("Spike_Tuto", null)));
    }

    // ----------------------------------------------------------------- world and pools

    private static WorldStateController BuildWorld(out TutorialBrickSpawner tutorialBrickSpawner)
    {
        GameObject worldObject = Obj("World");
        // Ambience goes straight on the World object as a 30 s silent clip.
        Audio(worldObject, "WorldAmbience", 30f);
        WorldStateController world = Add<WorldStateController>(worldObject);
        WorldBrickSpawner worldSpawner = Add<WorldBrickSpawner>(Obj("WorldBrickSpawner", worldObject.transform));
        // Seven brick types. Brick_Empty, Brick_Tutorial_00 and Brick_LevelEnd have pool prefabs
        // but are not in this list.
        Set(worldSpawner, "brickTypes", new List<PoolableObject.Types>
        {
            PoolableObject.Types.Brick_Birds, PoolableObject.Types.Brick_MultipleShot, PoolableObject.Types.Brick_Spike, PoolableObject.Types.Brick_Dark,
            PoolableObject.Types.Brick_BulletTime, PoolableObject.Types.Brick_TNT, PoolableObject.Types.Brick_Guide
        });
        tutorialBrickSpawner = Add<TutorialBrickSpawner>(Obj("TutorialBrickSpawner", worldObject.transform));
        Set(world, "worldBrickSpawner", worldSpawner);
        Set(world, "tutorialBrickSpawner", tutorialBrickSpawner);
        return world;
    }

    private static void BuildPools(PoolManager pools)
    {
        // Eight sound prefabs, each a 0.5 s silent clip named after its type, with SfxLauncher.
        foreach (PoolableObject.Types sfx in new[] { PoolableObject.Types.SFX_arrowLaunch, PoolableObject.Types.SFX_arrowLaunch_flame, PoolableObject.Types.SFX_bonus_get,
            PoolableObject.Types.SFX_bulletTime_Intro, PoolableObject.Types.SFX_bulletTime_Outro, PoolableObject.Types.SFX_groupKill_Success,
            PoolableObject.Types.SFX_playerDeath, PoolableObject.Types.SFX_shot_head })
        {
            GameObject sound = Poolable(sfx.ToString(), sfx);
            Audio(sound, sfx.ToString(), 0.5f);
            Add<SfxLauncher>(sound);
            // Only the two arrow-launch sounds also get followObject.
            if (sfx == PoolableObject.Types.SFX_arrowLaunch || sfx == PoolableObject.Types.SFX_arrowLaunch_flame)
                Add<followObject>(sound);
            pools.AudioPool.prefabs.Add(Engine.MakePrefab(sound));
        }

        GameObject arrow = Poolable("Arrow", PoolableObject.Types.Arrow);
        // Arrows go on the layer looked up from "EnemyProjectile".
        arrow.layer = projectileLayer;
        Sprite(arrow, 0.6f, 0.15f);
        // The trigger box is 0.6 by 0.2, slightly taller than the 0.6 by 0.15 sprite.
        Box(arrow, 0.6f, 0.2f, 0f, 0f);
        Add<ArrowWeaponController>(arrow);
        Add<ArcherArrowCustomPhysic>(arrow);
        pools.ProjectilePool.prefabs.Add(Engine.MakePrefab(arrow));

        GameObject coin = Poolable("Coin", PoolableObject.Types.Coin);
        Sprite(coin, 0.4f, 0.4f);
        Add<CoinItem>(coin);
        pools.SpawnableElementPool.prefabs.Add(Engine.MakePrefab(coin));
        // A bird with no parent, at the origin, so the pool also holds a standalone bird next to
        // the ones built into bricks.
        pools.SpawnableElementPool.prefabs.Add(Engine.MakePrefab(Bird(null, 0f, 0f)));

        // The three feedback prefabs are UI objects, so each gets a RectTransform.
        GameObject points = Poolable("PointsFeedback", PoolableObject.Types.UI_pointsFeedback, true);
        Add<ScoringPointFeedback>(points).label = UIText("PointsLabel", points.transform);
        pools.ScoringFeedbackPool.prefabs.Add(Engine.MakePrefab(points));
        GameObject groupKill = Poolable("GroupKillFeedback", PoolableObject.Types.GroupKill_Feedback, true);
        Set(Add<GroupKill>(groupKill), "label", UIText("GroupKillLabel", groupKill.transform));
        pools.ScoringFeedbackPool.prefabs.Add(Engine.MakePrefab(groupKill));
        GameObject bonus = Poolable("BonusFeedback", PoolableObject.Types.ScoringBonusPointsFeedback, true);
        ScoringFeedbackDisplay bonusDisplay = Add<ScoringFeedbackDisplay>(bonus);
        Set(bonusDisplay, "label", UIText("BonusLabel", bonus.transform));
        Set(bonusDisplay, "animator", Add<Animator>(bonus));
        pools.ScoringFeedbackPool.prefabs.Add(Engine.MakePrefab(bonus));

        // The tutorial brick goes into its own pool, apart from BrickPool.
        pools.BrickTutorialPool.prefabs.Add(Engine.MakePrefab(Brick("Brick_Tutorial_00", PoolableObject.Types.Brick_Tutorial_00)));
        // The empty brick is just the poolable root with its ground strip.
        pools.BrickPool.prefabs.Add(Engine.MakePrefab(Brick("Brick_Empty", PoolableObject.Types.Brick_Empty)));

        GameObject birds = Brick("Brick_Birds", PoolableObject.Types.Brick_Birds);
        // Birds are children of the brick at local positions (2, 4) and (7, 2.5), so they travel
        // inside the brick prefab.
        Bird(birds.transform, 2f, 4f);
        Bird(birds.transform, 7f, 2.5f);
        pools.BrickPool.prefabs.Add(Engine.MakePrefab(birds));

        GameObject spikeBrick = Brick("Brick_Spike", PoolableObject.Types.Brick_Spike);
        // The spike sits at the brick's origin, with one bird at (6, 4).
        Spike("Spike", spikeBrick.transform);
        Bird(spikeBrick.transform, 6f, 4f);
        pools.BrickPool.prefabs.Add(Engine.MakePrefab(spikeBrick));

        var powerUps = new Dictionary<PoolableObject.Types, PoolableObject.Types>
        {
            { PoolableObject.Types.Brick_BulletTime, PoolableObject.Types.PowerUp_BulletTime },
            { PoolableObject.Types.Brick_MultipleShot, PoolableObject.Types.PowerUp_MultipleShot },
            { PoolableObject.Types.Brick_TNT, PoolableObject.Types.PowerUp_TNT },
            { PoolableObject.Types.Brick_Guide, PoolableObject.Types.PowerUp_Guide }
        };
        // Each power-up brick gets its item 0.8 above the brick's origin and a bird at (6, 3.5).
        // The item keeps its own PoolableObject under the brick's.
        foreach (KeyValuePair<PoolableObject.Types, PoolableObject.Types> powerUp in powerUps)
        {
            GameObject brick = Brick(powerUp.Key.ToString(), powerUp.Key);
            GameObject item = Poolable(powerUp.Value.ToString(), powerUp.Value);
            // SetParent keeps world position here, but the next line overwrites the local position
            // anyway.
            item.transform.SetParent(brick.transform);
            item.transform.localPosition = new Vector3(0f, 0.8f, 0f);
            Sprite(item, 0.8f, 0.8f);
            Box(item, 0.8f, 0.8f, 0f, 0f);
            Add<ColliderManagementBehaviour>(item);
            Bird(brick.transform, 6f, 3.5f);
            pools.BrickPool.prefabs.Add(Engine.MakePrefab(brick));
        }

        // A dark brick: its zone covers the whole brick, and its birds wait at the far end, out of view until the
        // player is inside.
        GameObject dark = Brick("Brick_Dark", PoolableObject.Types.Brick_Dark);
        GameObject zone = Obj("DarkZone", dark.transform, 0f, 5f);
        zone.tag = "DarkZone";
        // Box 20 by 14 centred at local y 5, covering x -10 to 10 and y -2 to 12. That spans the
        // 20-unit ground and the three birds at x 6, 8 and 9.
        Box(zone, 20f, 14f, 0f, 0f);
        Bird(dark.transform, 6f, 4f);
        Bird(dark.transform, 8f, 2f);
        Bird(dark.transform, 9f, 5f);
        pools.BrickPool.prefabs.Add(Engine.MakePrefab(dark));

        GameObject levelEnd = Brick("Brick_LevelEnd", PoolableObject.Types.Brick_LevelEnd);
        GameObject flag = Obj("LevelEndFlag", levelEnd.transform, 0f, 1f);
        flag.tag = "LevelEnd";
        Sprite(flag, 0.5f, 2f);
        // A 1 by 10 trigger around the flag, much taller than its 0.5 by 2 sprite.
        Box(flag, 1f, 10f, 0f, 0f);
        Add<ColliderManagementBehaviour>(flag);
        pools.BrickPool.prefabs.Add(Engine.MakePrefab(levelEnd));
    }

    private static GameObject Brick(string name, PoolableObject.Types type)
    {
        // Every brick is a poolable root with a 20 by 1 ground strip half a unit below its origin.
        GameObject brick = Poolable(name, type);
        Sprite(Obj("Ground", brick.transform, 0f, -0.5f), 20f, 1f);
        return brick;
    }

    /// <summary>
    /// A spike: a hazard whose weapon collider hurts the character.
    /// </summary>
    private static GameObject Spike(string name, Transform parent)
    {
        // The spike root holds the sprite and HazardController. The child weapon holds the
        // collider and HazardWeaponCollision.
        GameObject spike = Obj(name, parent);
        Sprite(spike, 1f, 1f);
        Add<HazardController>(spike);
        GameObject weapon = Obj("SpikeWeapon", spike.transform);
        Add<HazardWeaponCollision>(weapon);
        // The 0.9 by 1 box is raised 0.5, so it runs from the child's origin up to y 1.
        Box(weapon, 0.9f, 1f, 0f, 0.5f);
        return spike;
    }

    /// <summary>
    /// A flying bird whose head and body colliders report arrows and characters to its EnemyOnDamage.
    /// </summary>
    private static GameObject Bird(Transform brick, float x, float y)
    {
        GameObject bird = Poolable("Enemy_Flying_Bird", PoolableObject.Types.Enemy_Flying_Bird);
        // With a brick, the bird is parented without keeping world position. Either way its local
        // position is then set to (x, y).
        if (brick != null)
            bird.transform.SetParent(brick, false);
        bird.transform.localPosition = new Vector3(x, y, 0f);
        Sprite(bird, 1f, 0.8f);
        Add<FlyingBirdStateController>(bird);
        // The head and body each get their own trigger box and ColliderManagementBehaviour on
        // separate children, so hits on each can be told apart.
        GameObject head = Obj("Head", bird.transform, 0.35f, 0.2f);
        Box(head, 0.45f, 0.45f, 0f, 0f);
        Add<ColliderManagementBehaviour>(head);
        GameObject body = Obj("Body", bird.transform, -0.15f, -0.1f);
        Box(body, 0.7f, 0.6f, 0f, 0f);
        Add<ColliderManagementBehaviour>(body);
        // Added after both collider children exist.
        Add<EnemyOnDamage>(bird);
        return bird;
    }

    // ----------------------------------------------------------------- helpers

    private static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, bool ui = false)
    {
        // A UI object gets its RectTransform at creation, not added later.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static GameObject Poolable(string name, PoolableObject.Types type, bool ui = false)
    {
        GameObject go = Obj(name, null, 0f, 0f, 0f, ui);
        // Creates an unparented object with PoolableObject and sets PrefabType. Callers parent it
        // themselves where needed.
        Add<PoolableObject>(go).PrefabType = type;
        return go;
    }

    private static T Add<T>(GameObject go) where T : Component
    {
        // A thin wrapper over AddComponent. It lets Set take a new component and return it in one
        // expression.
        return go.AddComponent<T>();
    }

    private static Text UIText(string name, Transform parent, string key = null)
    {
        GameObject go = Obj(name, parent, 0f, 0f, 0f, true);
        Text text = Add<Text>(go);
        // TranslationByKey is added only when a key is given. Without one the Text keeps whatever
        // string scripts set.
        if (key != null)
            Add<TranslationByKey>(go).key = key;
        return text;
    }

    private static Button UIButton(string name, Transform parent, string labelKey)
    {
        // Builds the image first, then a translated label child named with a "Label" suffix, then
        // adds the Button and returns it.
        GameObject go = Obj(name, parent, 0f, 0f, 0f, true);
        Add<Image>(go);
        UIText(name + "Label", go.transform, labelKey);
        return Add<Button>(go);
    }

    private static SpriteRenderer Sprite(GameObject go, float width, float height)
    {
        SpriteRenderer renderer = Add<SpriteRenderer>(go);
        renderer.sprite = NewSprite(width, height);
        return renderer;
    }

    private static Sprite NewSprite(float width, float height)
    {
        // 100 pixels per unit on each side, cut down to whole pixels, so a 17.8 by 10 request
        // gives a 1780 by 1000 texture.
        Texture2D texture = new Texture2D((int)(width * 100), (int)(height * 100));
        // With the same 100 pixels per unit and a centred pivot, the sprite measures the requested
        // width and height in world units.
        return UnityEngine.Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
    }

    private static BoxCollider2D Box(GameObject go, float width, float height, float offsetX, float offsetY)
    {
        BoxCollider2D box = Add<BoxCollider2D>(go);
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offsetX, offsetY);
        // Every box made here is a trigger, so these colliders report overlaps and never push
        // objects.
        box.isTrigger = true;
        return box;
    }

    private static AudioSource Audio(GameObject go, string clipName, float length)
    {
        AudioSource source = Add<AudioSource>(go);
        // Mono at 44100 Hz with length × 44100 samples, so the clip lasts length seconds. For
        // example, 30 gives 1,323,000 samples and 0.2 gives 8,820.
        source.clip = AudioClip.Create(clipName, (int)(length * 44100), 1, 44100, false);
        return source;
    }

    private static KeyValuePair<string, Keyframe> Key(string path, float time, bool active)
    {
        // A key that turns the object at the given path on (1) or off (0) at that time. An empty
        // path means the animator's own object.
        return new KeyValuePair<string, Keyframe>(path, new Keyframe(time, active ? 1f : 0f));
    }

    /// <summary>
    /// A clip that turns objects below the animator on or off at given times.
    /// </summary>
    private static AnimationClip Clip(params KeyValuePair<string, Keyframe>[] keys)
    {
        // Keys are grouped by path so each object gets one curve, whatever order the keys come in.
        // With no keys, the clip is empty.
        AnimationClip clip = new AnimationClip();
        var curves = new Dictionary<string, AnimationCurve>();
        foreach (KeyValuePair<string, Keyframe> key in keys)
        {
            if (!curves.ContainsKey(key.Key))
                curves[key.Key] = new AnimationCurve();
            // Keys keep their order within a path. For example, NotEnoughText at 0 s (on) and 1.5
            // s (off) become one curve with two keys.
            curves[key.Key].AddKey(key.Value.time, key.Value.value);
        }
        foreach (KeyValuePair<string, AnimationCurve> curve in curves)
            clip.SetCurve(curve.Key, typeof(GameObject), "m_IsActive", curve.Value);
        return clip;
    }

    private static AnimationEvent Event(string functionName, float time, int intParameter = 0)
    {
        // The int parameter defaults to 0 when not given.
        return new AnimationEvent { functionName = functionName, time = time, intParameter = intParameter };
    }

    /// <summary>
    /// Sets a serialized field, as the editor does for the fields shown in the inspector.
    /// </summary>
    private static T Set<T>(T target, string field, object value)
    {
        // Walks up from the runtime type, because GetField with NonPublic does not return private
        // fields declared on base classes.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                // The first match, nearest the runtime type, wins. SetValue throws if the value
                // does not fit the field's type.
                info.SetValue(target, value);
                return target;
            }
        }
        // Reached only if no class in the chain declares the field. This stops the scene from
        // being built with a field left unset.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
