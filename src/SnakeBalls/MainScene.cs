/*
 * Builds the "Main" scene's objects in code each time that scene loads. A startup hook subscribes
 * OnSceneLoaded, which resets the shared root list, makes the hidden prefab holder, runs
 * BuildWorld and then BuildCanvas, and only then activates the collected roots. The two static
 * fields are shared state for the whole build: Root appends to roots and Prefab parents under
 * prefabs. Both helpers therefore work only inside OnSceneLoaded, after the holder exists. Every
 * builder is made of the helpers at the end, which return what they create so calls can nest. Each
 * prefab builder makes an object, adds components, links their fields to one another and returns
 * the piece its factory or screen keeps.
 */
using System;
using System.Collections.Generic;
using BelviNia.EvviTec.TJMiniAd;
using GameFramework;
using GameFramework.SimpleGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SnakeBalls
{
    /// <summary>
    /// The start. Unity would load the scene "Main" from its file; no scene file is written here, so
    /// on every load of "Main" this builds in code what the game's code reads: the camera, the
    /// managers, the factories with their prefabs, the snake, the challenge manager and the canvas
    /// with UISceneManager and its screens. Only the serialized references the code reads are set
    /// and only the children it finds by name are made.
    /// Each root is built inactive and its references set before it is activated, so every Awake
    /// sees its references, as in Unity; the roots wake in the order built (BallSnake before the
    /// camera's CameraFollowController, so Game loads the snake first).
    /// Prefabs are children of one root "Prefabs" that stays inactive: nothing under it wakes, the
    /// game's searches (active objects, tags, Camera.main) never meet it, Instantiate copies from it,
    /// and a scene load destroys it with the scene and builds it again. Screens and pool models are
    /// inactive themselves (UISceneManager and the pools activate their clones); prefabs the code
    /// clones without activating (skin tiles, challenge tiles, the challenge checker) are active.
    /// Buttons the editor would wire are not wired (the player invokes those handlers), except where
    /// the code gates a handler by disabling its Button: there the Button gets a persistent listener,
    /// which Instantiate copies into the screen's clone.
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// Filled by Root in creation order. OnSceneLoaded activates the roots in this order, which
        /// also makes it the order in which their components wake.
        /// </summary>
        private static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// Null until the first load of "Main". Prefab parents every model under it, so a Prefab
        /// call before OnSceneLoaded assigns it would fail on parent.transform.
        /// </summary>
        private static GameObject prefabs;

        [RuntimeInitializeOnLoadMethod]
        private static void Init()
        {
            // Subscribed once and never removed, so every later scene load of the session passes
            // through OnSceneLoaded.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The name must match exactly. The load mode is not checked, so an additive load of
            // "Main" would build everything again.
            if (scene.name != "Main")
            {
                return;
            }
            // The previous load's roots were destroyed with their scene. Without clearing, the
            // activation loop would touch destroyed objects.
            roots.Clear();
            prefabs = new GameObject("Prefabs");
            // Deactivated before any Prefab call, so models added beneath it never become active
            // in the hierarchy and never wake, whatever their own active flag.
            prefabs.SetActive(false);
            // World before canvas, so the managers, factories, snake and camera all wake before
            // the Canvas and its UISceneManager.
            BuildWorld();
            BuildCanvas();
            foreach (GameObject root in roots)
            {
                // Activating one root wakes its active descendants right away. Each root's Awake
                // therefore sees the roots before it already awake and the ones after it still
                // inactive.
                root.SetActive(true);
            }
        }

        #region World

        private static void BuildWorld()
        {
            // One object carries all these managers. ColorModeManager and FuryManager each destroy
            // their whole gameObject in Awake when an instance already exists, so a second copy of
            // either would also take every other manager on this root with it.
            Root("Managers", typeof(PrefData), typeof(PKListener), typeof(Game), typeof(ScoreManager), typeof(ContinueManager),
                typeof(BallMovementManager), typeof(BallManager), typeof(BallItemManager), typeof(BlockManager), typeof(BarManager),
                typeof(SpawnManager), typeof(ColorModeManager), typeof(FuryManager), typeof(BlockColorManager));

            // Tagged "sound" below. Music plays from the root's AudioSource and effects from a
            // child's, so the two never share one source.
            GameObject sound = Root("Sound", typeof(AudioSource), typeof(SoundManager));
            sound.tag = "sound";
            SoundManager soundManager = sound.GetComponent<SoundManager>();
            soundManager.bgSource = sound.GetComponent<AudioSource>();
            soundManager.source = Child(sound, "Effects", typeof(AudioSource)).GetComponent<AudioSource>();

            Root("GameTool", typeof(GameTool));
            Root("TjminiCon", typeof(TjminiCon)).GetComponent<TjminiCon>().appId = "snakeballs";

            // The controller drives the TouchButton on the same object, and GameStick reaches the
            // button through the controller. Both references are set while the root is still
            // inactive.
            GameObject stick = Root("GameStick", typeof(TouchButton), typeof(TouchButtonController), typeof(GameStick));
            stick.GetComponent<TouchButtonController>().controlledButton = stick.GetComponent<TouchButton>();
            stick.GetComponent<GameStick>().touchButtonController = stick.GetComponent<TouchButtonController>();

            // Each factory follows the same pattern: its model is an inactive prefab under the
            // holder, and the factory's own transform is the parent of everything it spawns.
            BallFactory ballFactory = Root("BallFactory", typeof(BallFactory)).GetComponent<BallFactory>();
            ballFactory.model = BallPrefab();
            ballFactory.ballsRoot = ballFactory.transform;

            BlockFactory blockFactory = Root("BlockFactory", typeof(BlockFactory)).GetComponent<BlockFactory>();
            blockFactory.model = BlockPrefab();
            blockFactory.blocksRoot = blockFactory.transform;

            BarFactory barFactory = Root("BarFactory", typeof(BarFactory)).GetComponent<BarFactory>();
            barFactory.model = BarPrefab();
            barFactory.barsRoot = barFactory.transform;

            BallItemFactory ballItemFactory = Root("BallItemFactory", typeof(BallItemFactory)).GetComponent<BallItemFactory>();
            ballItemFactory.model = BallItemPrefab();
            ballItemFactory.ballItemsRoot = ballItemFactory.transform;

            BlockFxFactory blockFxFactory = Root("BlockFxFactory", typeof(BlockFxFactory)).GetComponent<BlockFxFactory>();
            GameObject fx = Prefab("BlockFx", false, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(BlockFx));
            fx.GetComponent<BlockFx>().particleSystemComponent = fx.GetComponent<ParticleSystem>();
            // Both model fields point at the same BlockFx, whose ParticleSystem link was set just
            // above.
            blockFxFactory.model = blockFxFactory.blockFxModel = fx.GetComponent<BlockFx>();
            blockFxFactory.blockFxsRoot = blockFxFactory.transform;

            GameObject snake = Root("BallSnake", typeof(BallSnake), typeof(BallSnake_FuryColorController));
            // The snake starts 4 units below the origin, where the camera is centred.
            snake.transform.position = new Vector3(0f, -4f, 0f);
            snake.GetComponent<BallSnake_FuryColorController>().snake = snake.GetComponent<BallSnake>();
            // The counter is a child, so it moves with the snake. It reads the BallSnake on its
            // parent.
            BallSnake_BallCounter counter = Child(snake, "BallCounter", typeof(Text), typeof(BallSnake_BallCounter)).GetComponent<BallSnake_BallCounter>();
            counter.ballSnake = snake.GetComponent<BallSnake>();
            counter.valueTextComponent = counter.GetComponent<Text>();

            // The camera is built after BallSnake so it wakes later. The "MainCamera" tag lets
            // Camera.main find it, and z -10 puts it 10 units in front of the z 0 plane it looks
            // at.
            GameObject camera = Root("MainCamera", typeof(Camera), typeof(CameraAdaptSizeToKeepSameWidth), typeof(CameraFollowController));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.GetComponent<CameraAdaptSizeToKeepSameWidth>().cameraComponent = camera.GetComponent<Camera>();
            // Only a SpriteRenderer is added to the mask. No sprite is set here.
            Child(camera, "Mask", typeof(SpriteRenderer));

            GameObject challenges = Root("ChallengeManager", typeof(Spawner), typeof(ChallengeManager));
            // The challenge manager spawns through the Spawner on its own object.
            challenges.GetComponent<ChallengeManager>().spawner = challenges.GetComponent<Spawner>();
        }

        private static Ball BallPrefab()
        {
            // Every ball part lives on one object, and each component's link to the others is set
            // below.
            GameObject go = Prefab("Ball", false, typeof(Image), typeof(BallImage), typeof(SphereCollider), typeof(Ball),
                typeof(Ball_MovementController), typeof(Ball_Collider));
            SphereCollider sphere = go.GetComponent<SphereCollider>();
            sphere.radius = 0.25f;
            // A 0.25 radius trigger: overlaps are reported, but the collider does not push
            // anything.
            sphere.isTrigger = true;
            Ball ball = go.GetComponent<Ball>();
            ball.movementController = go.GetComponent<Ball_MovementController>();
            ball.sphereCollider = sphere;
            ball.ballImage = go.GetComponent<BallImage>();
            ball.imageComponent = go.GetComponent<Image>();
            go.GetComponent<Ball_MovementController>().ball = ball;
            go.GetComponent<Ball_Collider>().ball = ball;
            return ball;
        }

        private static Block BlockPrefab()
        {
            GameObject go = Prefab("Block", false, typeof(BoxCollider), typeof(Block), typeof(Block_Collider), typeof(BlockValueAnimator));
            Block block = go.GetComponent<Block>();
            block.boxCollider = go.GetComponent<BoxCollider>();
            // A solid 2.16 by 2.16 box, unlike the ball item's trigger. The star image made below
            // is not stored in any field.
            block.boxCollider.size = new Vector3(2.16f, 2.16f, 1f);
            block.colorImage = Picture(go, "Image");
            block.valueTextComponent = Label(go, "Text");
            block.snowBorder = Picture(go, "SnowBorder");
            Picture(go, "StarImage");
            go.GetComponent<Block_Collider>().block = block;
            go.GetComponent<BlockValueAnimator>().block = block;
            return block;
        }

        private static Bar BarPrefab()
        {
            GameObject go = Prefab("Bar", false, typeof(Bar));
            Bar bar = go.GetComponent<Bar>();
            GameObject image = Child(go, "Image", typeof(Image), typeof(BoxCollider));
            bar.imageRectTransform = (RectTransform)image.transform;
            // At a 0.01 scale, the 16 by 241.5 rect shows as 0.16 by 2.415 world units.
            bar.imageRectTransform.localScale = Vector3.one * 0.01f;
            bar.imageRectTransform.sizeDelta = new Vector2(16f, 241.5f);
            bar.image = image.GetComponent<Image>();
            bar.boxCollider = image.GetComponent<BoxCollider>();
            // The collider size is in the same local units as sizeDelta, so after the 0.01 scale
            // it covers exactly the drawn bar.
            bar.boxCollider.size = new Vector3(16f, 241.5f, 1f);
            return bar;
        }

        private static BallItem BallItemPrefab()
        {
            GameObject go = Prefab("BallItem", false, typeof(BoxCollider), typeof(BallItem));
            BallItem item = go.GetComponent<BallItem>();
            item.boxCollider = go.GetComponent<BoxCollider>();
            // A 0.8 by 0.8 trigger, so the snake passes through the item instead of stopping on
            // it.
            item.boxCollider.isTrigger = true;
            item.boxCollider.size = new Vector3(0.8f, 0.8f, 1f);
            item.colorImage = Picture(go, "Image");
            item.valueTextComponent = Label(go, "Text");
            return item;
        }

        #endregion

        #region Canvas

        private static void BuildCanvas()
        {
            // The Canvas keeps its default settings. UISceneManager gets the six screen models
            // below and a stretched "Scenes" child as the parent of their clones.
            GameObject canvas = Root("Canvas", typeof(Canvas), typeof(UISceneManager));
            UISceneManager scenes = canvas.GetComponent<UISceneManager>();
            scenes.sceneRoot = Stretch(Ui(canvas, "Scenes")).transform;
            // Only the start screen needs the canvas rect, which it hands on to the capsule
            // machine's drag icon.
            scenes.startViewPre = StartViewPrefab((RectTransform)canvas.transform);
            scenes.gameViewPre = GameViewPrefab();
            scenes.endViewPre = EndViewPrefab();
            scenes.shopViewPre = ShopViewPrefab();
            scenes.chanllengeViewPre = ChanllengeViewPrefab();
            scenes.chanllengeStartViewPre = ChanllengeStartViewPrefab();

            // The overlay stays active and covers the canvas. The Toast and Hint panels are
            // switched off until shown.
            PromitView promit = Stretch(Ui(canvas, "PromitView", typeof(PromitView))).GetComponent<PromitView>();
            promit.ToastObj = Off(Ui(promit.gameObject, "Toast"));
            promit.ToastText = Label(promit.ToastObj, "Text");
            promit.HintObj = Off(Ui(promit.gameObject, "Hint"));
            promit.HintText = Label(promit.HintObj, "Text");
            promit.YesBtnText = Label(Ui(promit.HintObj, "Yes"), "Text");
            promit.NoBtnText = Label(Ui(promit.HintObj, "No"), "Text");
            // Made as an empty sibling and not stored. Only "deficeCoin2" is read, through its
            // "FreeCoin" label.
            Ui(promit.gameObject, "deficeCoin");
            promit.freeCoin = Label(Ui(promit.gameObject, "deficeCoin2"), "FreeCoin");

            ShowLoading loading = Ui(canvas, "ShowLoading", typeof(ShowLoading)).GetComponent<ShowLoading>();
            loading.loadingObj = Off(Ui(loading.gameObject, "Loading"));
            // The spinner is a child of the loading panel, so it stays hidden as long as that
            // panel is off.
            loading.ani = Ui(loading.loadingObj, "Spinner").transform;

            CloseBannerManager closeBanner = Ui(canvas, "CloseBannerManager", typeof(CloseBannerManager)).GetComponent<CloseBannerManager>();
            // Made as a plain object. No Button or Image is added here.
            closeBanner.closeBtn = Ui(closeBanner.gameObject, "CloseButton");
        }

        private static GameObject StartViewPrefab(RectTransform canvas)
        {
            GameObject go = View("StartView", typeof(StartView));
            StartView view = go.GetComponent<StartView>();
            // The snake start button is only an Image with no Button. The ball start button below
            // gets a wired Button.
            view.snakeStartBtn = Picture(go, "SnakeStart").transform;
            GameObject ballStart = Ui(go, "BallStart", typeof(Image));
            // Wire adds the Button to BallStart; the view keeps only that object's transform.
            view.ballStartBtn = Wire(ballStart, view, "StartBallButtonClick").transform;
            Label(ballStart, "Text");
            // Created and switched off but not stored in any field.
            Off(Ui(ballStart, "Lock"));
            view.titleName = Picture(go, "Title").transform;
            view.titleBorder = Off(Picture(go, "TitleBorder").gameObject).transform;
            view.christmasSnow = Off(Ui(go, "Snow"));
            view.shopBtn = Ui(go, "Shop", typeof(Animation));
            view.shopRedDot = Ui(view.shopBtn, "RedDot", typeof(Animation));
            view.chanllengeBtn = Ui(go, "Chanllenge", typeof(Animation));
            view.chanllengeRedDot = Ui(view.chanllengeBtn, "RedDot", typeof(Animation));
            view.removeAdBtn = Ui(go, "RemoveAd", typeof(NoAdButton)).transform;
            view.removeAdText = Label(view.removeAdBtn.gameObject, "Text");
            view.restoreBtn = Ui(go, "Restore").transform;
            view.restoreBtnText = Label(view.restoreBtn.gameObject, "Text");
            view.restorePanel = Off(Ui(go, "RestorePanel")).transform;
            view.restoreText = Label(view.restorePanel.gameObject, "Text");
            view.giftPanelGO = Off(Ui(go, "GiftPanel", typeof(Image), typeof(Gift)));
            // The start screen's own skin preview, with its five pieces placed by SkinLayout.
            SkinLayout(Ui(go, "SkinItem", typeof(Skin), typeof(StartSkinShow)).GetComponent<Skin>());
            // The capsule machine lives inside the start screen model, so each clone of the screen
            // carries its own machine.
            NiuDan(go, canvas);
            return go;
        }

        private static void NiuDan(GameObject startView, RectTransform canvas)
        {
            NiuDanManager niuDan = Stretch(Ui(startView, "NiuDan", typeof(NiuDanManager))).GetComponent<NiuDanManager>();
            GameObject go = niuDan.gameObject;
            RectTransform left = (RectTransform)Ui(go, "Left").transform;
            // Left and Right sit 540 units either side of the machine's centre, 1080 apart. They
            // go to the DragIcon below as its two side marks.
            left.localPosition = new Vector3(-540f, 0f, 0f);
            RectTransform right = (RectTransform)Ui(go, "Right").transform;
            right.localPosition = new Vector3(540f, 0f, 0f);

            niuDan.eggButtonObj = Ui(go, "EggButton", typeof(DragIcon));
            // The egg button is the one Button here with a persistent listener; it opens the
            // panel.
            niuDan.eggButton = Wire(niuDan.eggButtonObj, niuDan, "OpenPanelButton");
            Ui(niuDan.eggButtonObj, "Image");
            niuDan.niudanText = Label(niuDan.eggButtonObj, "Text");
            niuDan.playTimerText = Label(niuDan.eggButtonObj, "Timer");
            DragIcon drag = niuDan.eggButtonObj.GetComponent<DragIcon>();
            drag.canvas = canvas;
            drag.left = left;
            drag.right = right;
            drag.button = niuDan.eggButton;

            niuDan.NiuDanPanel = Off(Ui(go, "Panel"));
            niuDan.niudanjiText = Label(niuDan.NiuDanPanel, "Title");
            niuDan.yaoGan = Ui(niuDan.NiuDanPanel, "YaoGan").transform;
            // Five balls, "Ball0" to "Ball4", in array order.
            niuDan.rigidbody2Ds = new Rigidbody2D[5];
            for (int i = 0; i < niuDan.rigidbody2Ds.Length; i++)
            {
                niuDan.rigidbody2Ds[i] = Ui(niuDan.NiuDanPanel, "Ball" + i, typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
                // Simulation is off, so physics leaves these bodies still until something switches
                // it back on.
                niuDan.rigidbody2Ds[i].simulated = false;
            }
            // Start gets a Button with no listener, and Doing is a plain object with only a label.
            niuDan.startPlayButton = Ui(niuDan.NiuDanPanel, "StartButton", typeof(Button)).GetComponent<Button>();
            niuDan.startButtonText = Label(niuDan.startPlayButton.gameObject, "Text");
            niuDan.doingButton = Ui(niuDan.NiuDanPanel, "DoingButton");
            niuDan.doingButtonText = Label(niuDan.doingButton, "Text");

            niuDan.getRewardPanel = Off(Ui(go, "RewardPanel")).transform;
            Ui(niuDan.getRewardPanel.gameObject, "Light");
            Label(Ui(niuDan.getRewardPanel.gameObject, "Coin"), "NumText");
            // The reward preview uses NiuDanSkin with the same layout numbers as the shop tiles.
            SkinLayout(Ui(niuDan.getRewardPanel.gameObject, "Snake", typeof(NiuDanSkin)).GetComponent<NiuDanSkin>());

            // Left active, unlike the panels above. Only its Close button is stored.
            niuDan.noAdGo = Ui(go, "NoAd");
            niuDan.closeNoAdBtn = Ui(niuDan.noAdGo, "Close", typeof(Button)).GetComponent<Button>();
        }

        private static GameObject GameViewPrefab()
        {
            GameObject go = View("GameView", typeof(GameView));
            GameView view = go.GetComponent<GameView>();
            view.ScoreText = Label(go, "Score");
            view.ScoreText.text = "0"; // GameView writes it only when the score changes.
            view.coinObj = Ui(go, "Coin");
            Picture(view.coinObj, "CoinImage");
            view.coinText = Label(view.coinObj, "Text");
            view.chanllengeHintText = Label(go, "ChanllengeHint");
            view.christmasSnow = Off(Ui(go, "Snow"));
            view.pauseGo = Off(Ui(go, "Pause"));
            view.soundGo = Ui(go, "Sound");
            // A Button with no listener added.
            view.closeBanBtn = Ui(go, "CloseBanner", typeof(Button));

            // Cloned by GameView under itself and not activated: active, kept among the prefabs.
            view.checkerPre = Prefab("Checker", true, typeof(RectTransform));
            // An empty child of the checker model; it is not stored.
            Ui(view.checkerPre, "TypeModel");
            GameObject progression = Ui(view.checkerPre, "SkinItemApplicator_ChallengeProgressionCounter", typeof(Text),
                typeof(SkinItemApplicator_ChallengeProgressionCounter));
            // The counter writes into the Text on its own object.
            progression.GetComponent<SkinItemApplicator_ChallengeProgressionCounter>().progressionText = progression.GetComponent<Text>();
            Ui(view.checkerPre, "SkinItemApplicator_ChallengeCompletionChecker", typeof(SkinItemApplicator_ChallengeCompletionChecker));
            return go;
        }

        private static GameObject EndViewPrefab()
        {
            // The screen root has a CanvasGroup, and so does the Revive panel below.
            GameObject go = View("EndView", typeof(CanvasGroup), typeof(EndView));
            EndView view = go.GetComponent<EndView>();
            view.shadow = Picture(go, "Shadow");

            view.reviveObj = Ui(go, "Revive", typeof(CanvasGroup));
            view.endRevive = Label(view.reviveObj, "Title");
            view.reviveTimesText = Label(view.reviveObj, "Counter");
            view.reviveBtnObj = Ui(view.reviveObj, "ReviveButton");
            // Revive and Continue are both wired. Continue's Button and the Text it shows share
            // one object.
            view.reviveBtn = Wire(view.reviveBtnObj, view, "ReviveClick");
            view.reviceText = Label(view.reviveBtnObj, "Text");
            view.continueObj = Ui(go, "Continue");
            view.continueBtn = Wire(Ui(view.continueObj, "ContinueButton", typeof(Text)), view, "CoutinueClick");
            // One Text serves both fields, so writing either one changes the same label.
            view.continueText = view.endContinue = view.continueBtn.GetComponent<Text>();
            // Switched off inside Continue, which stays active.
            view.finshGameGo = Off(Ui(view.continueObj, "FinishGame"));

            view.endResult = Ui(go, "Result").transform;
            GameObject result = view.endResult.gameObject;
            view.coinTextGo = Ui(result, "Coins");
            view.coinText = Label(view.coinTextGo, "Text");
            view.endRestart = Label(Ui(result, "Restart"), "Text");
            view.endBack = Label(Ui(result, "Back"), "Text");
            view.removeAds = Ui(result, "RemoveAds").transform;
            view.rank = Ui(result, "Rank").transform;
            view.rate = Ui(result, "Rate").transform;
            view.shop = Ui(result, "Shop").transform;
            view.shareBtn = Ui(result, "Share");
            view.adWatchGo = Ui(result, "WatchAd");
            view.endPanel = Ui(go, "EndPanel");

            view.skinsGo = Ui(go, "Skins");
            // The ScrollRect and ShowedList share the Scroll object. The list builds its tiles
            // under "Content".
            view.scroll = Ui(view.skinsGo, "Scroll", typeof(ScrollRect), typeof(ShowedList)).GetComponent<ScrollRect>();
            ShowedList list = view.scroll.GetComponent<ShowedList>();
            list.skinParentTrans = Ui(view.scroll.gameObject, "Content").transform;
            // Each SkinPrefab call makes a new model, so the end screen and the shop never share a
            // tile object.
            list.skinPrefab = SkinPrefab();
            // The list gets the result panel's Shop object as well.
            list.shopBtnGo = view.shop.gameObject;
            // The unlock-all tile leads the row of skins.
            view.allUnlock = list.all = Ui(list.skinParentTrans.gameObject, "UnlockAll");
            // UnlockAll is made before any tile is cloned, so it is the first child of Content.
            view.endUnlockAll = Label(view.allUnlock, "Text");
            view.endUnlockAllPrice = Label(view.allUnlock, "Price");

            // Rate, Share and Promit start hidden. Their buttons get no listeners here.
            view.rateGo = Off(Ui(go, "RatePanel"));
            view.rateBtn = Ui(view.rateGo, "Rate", typeof(Button)).GetComponent<Button>();
            view.rateCloseBtn = Ui(view.rateGo, "Close", typeof(Button)).GetComponent<Button>();
            view.sharePanelGo = Off(Ui(go, "SharePanel"));
            view.sharePanelBtn = Ui(view.sharePanelGo, "Share", typeof(Button)).GetComponent<Button>();
            view.shareCloseBtn = Ui(view.sharePanelGo, "Close", typeof(Button)).GetComponent<Button>();
            view.promiObj = Off(Ui(go, "Promit"));
            view.closeBtn = Ui(view.promiObj, "Close", typeof(Button)).GetComponent<Button>();
            return go;
        }

        private static GameObject ShopViewPrefab()
        {
            GameObject go = View("ShopView", typeof(ShopView));
            ShopView view = go.GetComponent<ShopView>();
            view.shopTitle = Label(go, "Title");
            view.coinText = Label(Ui(go, "Coins"), "Text");
            view.Times = Label(go, "Times");
            view.skinButtonImage = Picture(go, "SkinButton");
            view.skinButtonText = Label(view.skinButtonImage.gameObject, "Text");
            view.themeButtonImage = Picture(go, "ThemeButton");
            view.themeButtonText = Label(view.themeButtonImage.gameObject, "Text");

            view.buttonsGo = Ui(go, "Buttons");
            // Three price labels, each inside its own coin button.
            view.shopPrice0 = Label(Ui(view.buttonsGo, "Coin300"), "Text");
            view.shopPrice1 = Label(Ui(view.buttonsGo, "Coin800"), "Text");
            view.shopPrice2 = Label(Ui(view.buttonsGo, "Coin2000"), "Text");
            view.allUnlock = Ui(view.buttonsGo, "UnlockAll");
            view.unlockAll = Label(view.allUnlock, "Text");
            view.unlockAllPrice = Label(view.allUnlock, "Price");
            view.watchAdGo = Ui(view.buttonsGo, "WatchAd");
            view.watchAdAndDown = Label(view.watchAdGo, "Text");
            view.watchAdPrice = Label(view.watchAdGo, "Price");

            view.skinShopView = Ui(go, "SkinShop", typeof(ShopItems));
            ShopItems items = view.skinShopView.GetComponent<ShopItems>();
            // The skin grid gets its own ScrollRect and Content, apart from the theme pager below.
            items.scroll = Stretch(Ui(view.skinShopView, "Scroll", typeof(ScrollRect))).GetComponent<ScrollRect>();
            items.skinParentTrans = Ui(items.scroll.gameObject, "Content").transform;
            items.skinPrefab = SkinPrefab();

            // A drag over the themes reaches the ScrollRect and ShopThemeManager on one object.
            view.themeShopView = Stretch(Ui(go, "ThemeShop", typeof(ScrollRect), typeof(ShopThemeManager)));
            // Without this, ShopThemeManager would not see the ScrollRect sharing its object.
            ShopThemeManager themes = view.themeShopView.GetComponent<ShopThemeManager>();
            themes.scroll = view.themeShopView.GetComponent<ScrollRect>();
            themes.scroll.content = (RectTransform)Ui(view.themeShopView, "Content").transform;
            // 5 × 1080 = 5400 units wide and 1920 high: five screen-wide pages, the same count as
            // GameTheme's values.
            themes.scroll.content.sizeDelta = new Vector2(5 * 1080f, 1920f);
            themes.skinBgImageArr = new Image[5];
            for (int i = 0; i < themes.skinBgImageArr.Length; i++)
            {
                // Theme0 to Theme4 are created but not positioned here; each keeps its default
                // place on the Content.
                themes.skinBgImageArr[i] = Picture(themes.scroll.content.gameObject, "Theme" + i);
            }
            themes.lockPanel = Ui(view.themeShopView, "LockPanel", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            // Both state children carry their own CanvasGroup and a "Value" label. Neither is
            // stored.
            Label(Ui(themes.lockPanel.gameObject, "InUse", typeof(CanvasGroup)), "Value");
            Label(Ui(themes.lockPanel.gameObject, "Lock", typeof(CanvasGroup)), "Value");

            view.noAdGo = Ui(go, "NoAd");
            view.closeNoAdBtn = Ui(view.noAdGo, "Close", typeof(Button)).GetComponent<Button>();
            return go;
        }

        private static GameObject ChanllengeViewPrefab()
        {
            // The list, the buttons and the popup manager all sit on the screen root.
            GameObject go = View("ChanllengeView", typeof(ChanllengeView), typeof(ChanllengeButtons), typeof(ChallengePopUpManager));
            ChanllengeButtons buttons = go.GetComponent<ChanllengeButtons>();
            buttons.scroll = Stretch(Ui(go, "Scroll", typeof(ScrollRect))).GetComponent<ScrollRect>();
            buttons.itemParentTrans = Ui(buttons.scroll.gameObject, "Content").transform;

            // A tile: cloned 50 times under the content and not activated, so active itself.
            GameObject tile = Prefab("ChallengeBlock", true, typeof(Image), typeof(ChallengeBlock), typeof(ChallengeButton), typeof(ChallengeIconCompletion));
            buttons.challengeBlockItem = tile.GetComponent<ChallengeBlock>();
            // The tile's Image is its colour image, and ChallengeIconCompletion gets that same
            // Image in its canvasGroup field.
            buttons.challengeBlockItem.colorImage = tile.GetComponent<Image>();
            buttons.challengeBlockItem.valueTextComponent = Label(tile, "Text");
            tile.GetComponent<ChallengeIconCompletion>().canvasGroup = tile.GetComponent<Image>();

            // The popup starts hidden. Its manager on the screen root gets the popup and its two
            // labels.
            ChallengePopUp popUp = Off(Ui(go, "PopUp", typeof(ChallengePopUp))).GetComponent<ChallengePopUp>();
            popUp.levelText = Label(popUp.gameObject, "Level");
            popUp.missionText = Label(popUp.gameObject, "Mission");
            go.GetComponent<ChallengePopUpManager>().popUp = popUp;

            ChanllengeView view = go.GetComponent<ChanllengeView>();
            // Switched off here, while the shop's and capsule machine's NoAd objects are left
            // active.
            view.noAdGo = Off(Ui(go, "NoAd"));
            view.closeBtn = Ui(view.noAdGo, "Close", typeof(Button)).GetComponent<Button>();
            return go;
        }

        private static GameObject ChanllengeStartViewPrefab()
        {
            GameObject go = View("ChanllengeStartView", typeof(ChanllengeStartView));
            ChanllengeStartView view = go.GetComponent<ChanllengeStartView>();
            // The challenge start screen has only these two labels.
            view.titleText = Label(go, "Title");
            view.startText = Label(go, "Start");
            return go;
        }

        /// <summary>
        /// A skin tile of the shop grid and of the end screen's row: cloned under a list and not
        /// activated, so active itself.
        /// </summary>
        private static Skin SkinPrefab()
        {
            // Every call adds a new "SkinItem" model under the holder. The shop and the end screen
            // each call it once.
            Skin skin = Prefab("SkinItem", true, typeof(RectTransform), typeof(Skin)).GetComponent<Skin>();
            SkinLayout(skin);
            skin.nameBg = Picture(skin.gameObject, "NameBg").gameObject;
            skin.SkinPriceText = Label(skin.gameObject, "Price");
            skin.LockImg = Ui(skin.gameObject, "Lock");
            // The board starts hidden. The lock image stays active.
            skin.Board = Off(Ui(skin.gameObject, "Board"));
            return skin;
        }

        // The five pieces (head first) and where Skin.LoadSprite places them.
        private static void SkinLayout(Skin skin)
        {
            // Body0 to Body4 are created in this order under the skin, so index 0 is the head.
            skin.Body = Body(skin.gameObject);
            // The big head is 110 units square and the normal one 90. The second size in each pair
            // is 80, the same as NormalSizeDelta.
            skin.BigHeadDelta = new[] { new Vector2(110f, 110f), new Vector2(80f, 80f) };
            skin.NormalHeadDelta = new[] { new Vector2(90f, 90f), new Vector2(80f, 80f) };
            skin.HBdyPosition = Column();
            skin.NBdyPosition = Column();
            skin.NormalSizeDelta = new Vector2(80f, 80f);
            // FirstPosition and BodySpacing give the same column as Column: 100, then 50 units
            // lower for each piece.
            skin.FirstPosition = new Vector3(0f, 100f, 0f);
            skin.BodySpacing = 50f;
        }

        // The same for the capsule machine's reward.
        private static void SkinLayout(NiuDanSkin skin)
        {
            // A separate overload for NiuDanSkin, with the same numbers. A change to one layout
            // needs the same change in the other to keep the previews alike.
            skin.Body = Body(skin.gameObject);
            skin.BigHeadDelta = new[] { new Vector2(110f, 110f), new Vector2(80f, 80f) };
            skin.NormalHeadDelta = new[] { new Vector2(90f, 90f), new Vector2(80f, 80f) };
            skin.HBdyPosition = Column();
            skin.NBdyPosition = Column();
            skin.NormalSizeDelta = new Vector2(80f, 80f);
            skin.FirstPosition = new Vector3(0f, 100f, 0f);
            skin.BodySpacing = 50f;
        }

        private static Image[] Body(GameObject parent)
        {
            // Always five pieces, matching the five positions from Column.
            Image[] body = new Image[5];
            for (int i = 0; i < body.Length; i++)
            {
                body[i] = Picture(parent, "Body" + i);
            }
            return body;
        }

        private static Vector3[] Column()
        {
            Vector3[] column = new Vector3[5];
            for (int i = 0; i < column.Length; i++)
            {
                // y = 100 − 50·i gives 100, 50, 0, −50 and −100 for i = 0 to 4: the head on top
                // and each piece 50 below the one before.
                column[i] = new Vector3(0f, 100f - 50f * i, 0f);
            }
            return column;
        }

        #endregion

        #region Helpers

        // A root of the scene, inactive until the whole scene is built.
        private static GameObject Root(string name, params Type[] components)
        {
            // Deactivated before the components are added, so none of them wakes until
            // OnSceneLoaded activates the root.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            Add(go, components);
            // Every root is listed, so none is left inactive after the build.
            roots.Add(go);
            return go;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            // SetParent with false keeps the new object's local position, rotation and scale at
            // their defaults, so it sits at the parent's origin.
            go.transform.SetParent(parent.transform, false);
            Add(go, components);
            return go;
        }

        // A UI object: a RectTransform, then the components.
        private static GameObject Ui(GameObject parent, string name, params Type[] components)
        {
            // RectTransform goes in first, replacing the Transform, so Stretch and the
            // (RectTransform) casts elsewhere hold for every Ui object.
            GameObject go = Child(parent, name, typeof(RectTransform));
            Add(go, components);
            return go;
        }

        private static void Add(GameObject go, Type[] components)
        {
            foreach (Type type in components)
            {
                // Components are added in the order given, so for a root that is also the order of
                // its components.
                go.AddComponent(type);
            }
        }

        private static GameObject Prefab(string name, bool active, params Type[] components)
        {
            // The active flag is the model's own setting. It is inactive in the hierarchy either
            // way under the holder, and clones keep it.
            GameObject go = Child(prefabs, name, components);
            go.SetActive(active);
            return go;
        }

        // A screen for UISceneManager: inactive, covering the screen, its view on the root.
        private static GameObject View(string name, params Type[] components)
        {
            // The model is made inactive and stretched before its view components are added, so
            // they do not wake on the model itself.
            GameObject go = Stretch(Prefab(name, false, typeof(RectTransform)));
            Add(go, components);
            return go;
        }

        private static Text Label(GameObject parent, string name)
        {
            // Every call makes a new child, so the same name used twice under one parent gives two
            // objects.
            return Ui(parent, name, typeof(Text)).GetComponent<Text>();
        }

        private static Image Picture(GameObject parent, string name)
        {
            return Ui(parent, name, typeof(Image)).GetComponent<Image>();
        }

        // A Button whose click the editor wires to target.method (a persistent listener).
        private static Button Wire(GameObject go, UnityEngine.Object target, string method)
        {
            // The Button is added here, so the object passed in must not already have one from Ui.
            Button button = go.AddComponent<Button>();
            button.onClick.AddPersistentListener(target, method);
            return button;
        }

        private static GameObject Off(GameObject go)
        {
            // This switches off only this object's own flag; its children keep theirs.
            go.SetActive(false);
            return go;
        }

        // Fills its parent.
        private static GameObject Stretch(GameObject go)
        {
            // This cast fails for any object made by Child without a RectTransform. Every caller
            // passes an object made by Ui or View.
            RectTransform rt = (RectTransform)go.transform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = new Vector2(1f, 1f);
            // Anchors at 0 and 1 with a zero sizeDelta make the rect exactly the size of its
            // parent.
            rt.sizeDelta = Vector2.zero;
            return go;
        }

        #endregion
    }
}
