// The host's part of the engine: builds the scenes the editor would hold (blank placeholder art)
// and wires the buttons as the editor would.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the build's scenes; the host claims a mobile platform.</summary>
    public static void Register()
    {
        // Constants.IsMobile in the Facebook classes returns this flag, so it reads true for the
        // whole run.
        Application.isMobilePlatform = true;
        // Scene 0 holds a single root with LoadinScript on it. Each builder runs inside
        // EngineHost.LoadScene, which wakes the active roots only after the builder returns.
        EngineHost.RegisterScene(0, () => Make("Loading").AddComponent<LoadinScript>());
        EngineHost.RegisterScene(1, BuildGame);
        // AppLinks is looked up by its full name in the assembly that holds GameManager, and the
        // type is passed to AddComponent as a value.
        EngineHost.RegisterScene(2, () => Make("Facebook Example").AddComponent(typeof(GameManager).Assembly.GetType("Facebook.Unity.Example.AppLinks")));
    }

    /// <summary>
    /// With a null parent the object stays a root. Parenting comes before the position is set, so x
    /// and y are local to the parent. The types, such as RectTransform, are added by the GameObject
    /// constructor.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    static T Make<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component =>
        Make(name, parent, x, y, typeof(RectTransform)).AddComponent<T>();

    /// <summary>
    /// LoadScene calls ActivationChanged only on active roots and skips inactive children. So none
    /// of a window's behaviours get Awake or OnEnable until something activates the window.
    /// </summary>
    static T Window<T>(string name, Transform parent) where T : Component
    {
        var window = Make<T>(name, parent);
        window.gameObject.SetActive(false);
        return window;
    }

    /// <summary>
    /// The label becomes the GameObject's name, which Program.Press compares and Describe prints in
    /// brackets. Listeners are added in the order given, as with the win screen's two-listener Home
    /// button.
    /// </summary>
    static Button Button(Component window, string label, float y, params UnityAction[] clicks)
    {
        var button = Make<Button>(label, window.transform, 540, y);
        foreach (var click in clicks) button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// Only the first ring point is used, so the centre lies radius out along the given angle. For
    /// example, 0.5 at 120 degrees gives about (-0.25, 0.43). The box is size by size.
    /// </summary>
    static T Zone<T>(string name, Transform parent, string tag, float radius, float degrees, float size, bool isTrigger = false) where T : Collider2D
    {
        var place = Ring(radius, degrees)[0];
        var zone = Make(name, parent, place.x, place.y).AddComponent<T>();
        zone.tag = tag;
        zone.size = new Vector2(size, size);
        zone.isTrigger = isTrigger;
        return zone;
    }

    /// <summary>
    /// Turns each angle in degrees into a point on a circle of that radius around the origin, with
    /// z 0. Ring(0.75, 30, 180, 300) gives about (0.65, 0.375), (-0.75, 0) and (0.375, -0.65).
    /// </summary>
    static Vector3[] Ring(float radius, params float[] degrees) =>
        degrees.Select(d => new Vector3(radius * MathF.Cos(d * Mathf.Deg2Rad), radius * MathF.Sin(d * Mathf.Deg2Rad))).ToArray();

    static void BuildGame()
    {
        var camera = Make("Main Camera");
        // A half-height of 7 makes the view 14 units high. The Camera class here derives the
        // half-width from the default screen: 7 × 1080 / 1920 ≈ 3.94.
        camera.AddComponent<Camera>().orthographicSize = 7;
        var cameraManager = camera.AddComponent<CameraManager>();
        cameraManager.CameraTranslateDelay = 0.2f;
        cameraManager.CameraUpMovementSlowDown = 1;
        // The cast makes this a float division: 1080 / 1920 is 0.5625, where integer division
        // would give 0.
        cameraManager.targetAspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
        // At y -9 under the camera it sits 2 units below the lower edge of the 7-unit half-height
        // view. The next line then adds 10 to the z that Make set.
        var catcher = Make("Catcher", camera.transform, 0, -9);
        catcher.transform.localPosition += new Vector3(0, 0, 10);
        var catcherBox = catcher.AddComponent<BoxCollider>();
        catcherBox.isTrigger = true;
        catcherBox.size = new Vector3(40, 1, 40);
        catcher.AddComponent<CoinPickUp>();

        // Both are assigned further down. The button lambdas built before then capture these
        // variables, not their present null values, so a click reads whatever they hold when it
        // runs.
        GameManager gameManager = null;
        IAPManager iap = null;
        var canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<UIManager>();
        // Passing RectTransform here is what lets the next line cast the transform; without it the
        // cast would throw InvalidCastException.
        var safeArea = Make("Safe Area", canvas.transform, 0, 0, typeof(RectTransform));
        ui.BaseRectTransform = (RectTransform)safeArea.transform;
        Make<IgnoreSafeArea>("Backdrop", safeArea.transform);

        var menu = Window<MainMenuUI>("MainMenu", safeArea.transform);
        menu.bestScoreText = Make<TextMeshProUGUI>("Best", menu.transform, 540, 1400);
        menu.backGround = Make<Image>("Background", menu.transform);
        // When the Background image has a sprite, Program's Describe prints the image name
        // followed by the sprite name, so these names appear in the screen text.
        menu.backGrounds = new[] { new Sprite { name = "Theme 1" }, new Sprite { name = "Theme 2" } };
        Button(menu, "Play", 900, ui.OnPlayButtonPressed);
        // iap is still null at this point, hence the lambda. The button object also gets
        // ADButtonUi.
        Button(menu, "RemoveAds", 600, () => iap.BuyRemoveAD()).gameObject.AddComponent<ADButtonUi>();
        Button(menu, "Restore", 450, () => iap.RestorePurchase());

        var win = Window<WinScreen>("WinScreen", safeArea.transform);
        win.Score = Make<TextMeshProUGUI>("Score", win.transform, 540, 1300);
        win.Coin = Make<TextMeshProUGUI>("Coins", win.transform, 540, 1150);
        win.animator = win.gameObject.AddComponent<Animator>();
        Button(win, "Next", 800, win.OnNextPressed);
        Button(win, "Home", 600, () => ui.DisplayUi(1), win.OnHomePressed);

        var lose = Window<LoseScreen>("LoseScreen", safeArea.transform);
        lose.progressText = Make<TextMeshProUGUI>("Last", lose.transform, 540, 1300);
        lose.bestScoreText = Make<TextMeshProUGUI>("Best", lose.transform, 540, 1150);
        lose.WinLabelAnimation = lose.gameObject.AddComponent<Animator>();
        Button(lose, "Restart", 800, ui.OnRestartButtonPressed);
        // A lambda rather than gameManager.LoadSecondScene: a method group is bound at once, and
        // making a delegate from the still-null gameManager would throw.
        Button(lose, "Home", 600, () => gameManager.LoadSecondScene());

        var inGame = Window<InGameUI>("InGame", safeArea.transform);
        inGame.score = Make<TextMeshProUGUI>("Score", inGame.transform, 540, 1750);
        // The coin text sits at the origin of a Coin Counter parent placed at (950, 1800), so its
        // place comes from that parent.
        inGame.coins = Make<TextMeshProUGUI>("Coins", Make("Coin Counter", inGame.transform, 950, 1800, typeof(RectTransform)).transform);
        inGame.level = Make<TextMeshProUGUI>("Level", inGame.transform, 540, 1850);
        inGame.Image = Make<Image>("Progress", inGame.transform, 540, 1820);

        var preDeath = Window<PredeathScreen>("PreDeathScreen", safeArea.transform);
        preDeath.timerCircle = Make<Image>("Timer", preDeath.transform, 540, 1100);
        preDeath.animator = preDeath.gameObject.AddComponent<Animator>();
        Button(preDeath, "Video", 800, preDeath.OnShowVideoPressed);
        preDeath.SkipButton = Button(preDeath, "Skip", 500, preDeath.OnNoButtonPressed).gameObject;
        (ui.UIMainMenu, ui.UIWinLevel, ui.UILoseLevel, ui.UIInGame, ui.UIPreDeathScreen) = (menu, win, lose, inGame, preDeath);

        var managers = Make("GameManager");
        gameManager = managers.AddComponent<GameManager>();
        var targetPool = managers.AddComponent<TargetPool>();
        var partsManager = managers.AddComponent<DestroyedPartsManager>();
        var levels = managers.AddComponent<LevelManager>();
        iap = managers.AddComponent<IAPManager>();
        var background = Make("Background").AddComponent<Background>();
        var worldEffects = Make("World Effects").transform;
        partsManager.PartsParent = Make("Parts").transform;
        var prefabs = Make("Prefabs").transform;
        // The Prefabs root is inactive, so the templates under it never wake or run, and Program's
        // NoteLabels skips the template label. Each template keeps activeSelf true, and
        // Instantiate copies activeSelf, so a copy put under an active parent is live.
        prefabs.gameObject.SetActive(false);

        ui.FloatingLabelPrefab = Make<FloatingLabel>("FloatingLabel", prefabs);
        Make<TextMeshProUGUI>("Text", ui.FloatingLabelPrefab.transform);
        (ui.FloatingLabelPrefab.TimeToShow, ui.FloatingLabelPrefab.AnimationSpeed, ui.FloatingLabelPrefab.Oversize) = (30, 0.1f, 1.2f);

        gameManager.UiManager = ui;
        gameManager.cameraManager = cameraManager;
        gameManager.KnifePrefab = MakeKnife(prefabs);
        gameManager.KnifeAnimBetweenTargetsSpeed = 0.05f;
        gameManager.KnifeThrowSpeed = 0.1f;
        gameManager.KnifeXPosRandomTranslate = 0.3f;
        gameManager.targetTextures = Enumerable.Range(0, 4).Select(i => new Texture2D(256, 256) { name = "Target " + i }).ToArray();
        gameManager.BackgroundManager = background;
        gameManager.WorldEffects = worldEffects;
        gameManager.startPosRandomOffset = new[] { -1f, 0, 1 };
        var spike = Make("Spike", prefabs).AddComponent<SizeUpSpike>();
        (spike.StartSpeed, spike.SpeedIncrease, spike.maxSpeed, spike.NeedToSizeUp) = (0.01f, 0.002f, 0.05f, true);
        gameManager.SpikePrefab = spike.gameObject;

        var coinUi = Make<CoinUI>("CoinUI", prefabs);
        // The coin template has tag Coin, a kinematic body, a 0.2-unit trigger box, and the CoinUI
        // template as its CoinUi.
        var coin = Make("Coin", prefabs).AddComponent<Coin>();
        coin.CoinUi = coinUi;
        coin.tag = "Coin";
        coin.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var coinBox = coin.gameObject.AddComponent<BoxCollider2D>();
        (coinBox.size, coinBox.isTrigger) = (new Vector2(0.2f, 0.2f), true);

        var target = MakeTarget("Target", prefabs, coin, false);
        var doubleTarget = MakeTarget("DoubleTarget", prefabs, coin, true);
        // Both levels use two targets each. The first level's pool holds only the plain target and
        // the second's only the double one; the shared TargetPool holds both.
        levels.Levels = new[]
        {
            new LevelManager.Level { TargetCount = 2, TargetPool = Pool(target) },
            new LevelManager.Level { TargetCount = 2, TargetPool = Pool(doubleTarget) },
        };
        targetPool.GameObjectTargetPool = Pool(target, doubleTarget);
        targetPool.MaxTargetAfterLevels = 3;

        var destroyedTarget = Make("DestroyedTarget", prefabs);
        // Three parts sit along x at -0.4, 0 and 0.4 (i × 0.4 - 0.4). Each is scaled to 0.4 on
        // layer 8 and has a MeshCollider stored as polygonCollider.
        for (int i = 0; i < 3; i++)
        {
            var part = Make("Part", destroyedTarget.transform, i * 0.4f - 0.4f).AddComponent<DestroyedParts>();
            (part.SqueezeFactor, part.TimeOfSqueeze, part.gameObject.layer) = (0.2f, 0.5f, 8);
            part.gameObject.AddComponent<Rigidbody>();
            part.gameObject.AddComponent<MeshRenderer>();
            part.polygonCollider = part.gameObject.AddComponent<MeshCollider>();
            part.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
        partsManager.DestroyedTarget = new[] { destroyedTarget };
        partsManager.MaxParts = 6;

        background.BackGroundPrefab = Theme("Sky", prefabs);
        background.BackGroundPrefab2 = Theme("Night", prefabs);
    }

    static SpriteRenderer[] Theme(string name, Transform prefabs) => Enumerable.Range(0, 3).Select(i =>
    {
        var layer = Make(name + " " + i, prefabs).AddComponent<SpriteRenderer>();
        layer.size = new Vector3(6, 12);
        return layer;
    }).ToArray();

    static LevelTargetPool Pool(params Target[] targets)
    {
        var pool = ScriptableObject.CreateInstance<LevelTargetPool>();
        pool.pool = targets;
        return pool;
    }

    /// <summary>The tip is the knife's own trigger, 0.4 ahead of it; its second part sits 0.3 behind the tip.</summary>
    static Knife MakeKnife(Transform prefabs)
    {
        var knife = Make("Knife", prefabs).AddComponent<Knife>();
        // Scale 4 multiplies the local offsets below. The tip's -0.1 offset lands 0.4 out, its
        // 0.02 box becomes 0.08 wide, and SecondPart's -0.025 lands at 0.1.
        knife.transform.localScale = new Vector3(4, 4, 1);
        knife.RotationTurnover = 1;
        knife.gameObject.AddComponent<Animator>();
        var body = knife.gameObject.AddComponent<Rigidbody2D>();
        (body.constraints, body.gravityScale) = (RigidbodyConstraints2D.FreezeAll, 0);
        var tip = knife.gameObject.AddComponent<BoxCollider2D>();
        (tip.offset, tip.size, tip.isTrigger) = (new Vector2(-0.1f, 0), new Vector2(0.02f, 0.02f), true);
        Make("SecondPart", knife.transform, -0.025f).AddComponent<KnifeSecondPart>().gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.02f, 0.02f);
        // All three effect children are switched off on the next line, and Instantiate copies that
        // off state into each knife it makes.
        knife.PerfectEffects = Enumerable.Range(1, 3).Select(i => Make("Perfect Effect " + i, knife.transform)).ToArray();
        Array.ForEach(knife.PerfectEffects, e => e.SetActive(false));
        return knife;
    }

    /// <summary>
    /// A body zone of radius 0.35 with small rim zones beyond it (perfect point, red zone, a stuck knife);
    /// a double target wears a second layer over all of them, with its own perfect point. Outer zones
    /// come first, so a tip that reaches two zones in one step meets the outer one. A knife moves about
    /// one unit sideways when it changes sides, so targets stand far enough out for both of its places.
    /// </summary>
    static Target MakeTarget(string name, Transform prefabs, Coin coin, bool isDouble)
    {
        var root = Make(name, prefabs);
        // The conditional mixes DoubleTarget and Target in one expression. This compiles only
        // because DoubleTarget derives from Target, so the fields below are set through the base
        // type.
        var target = isDouble ? root.AddComponent<DoubleTarget>() : root.AddComponent<Target>();
        (target.textureType, target.TargetMaxRotation, target.TargetMinRotationSpeed, target.TargetMaxRotationSpeed) = (Target.TextureType.Random, 360, 0.4f, 0.7f);
        (target.CoinGameObject, target.CoinSpawnChance, target.PartsSize) = (coin, 50, 1.4f);
        target.SpawnPoint = new[] { new Vector3(2.4f, 0), new Vector3(2.5f, 0), new Vector3(2.6f, 0) };
        // The coin points lie at 30, 180 and 300 degrees, on a ring of radius 1 for a double
        // target and 0.75 otherwise.
        target.CoinSpawnPoint = Ring(isDouble ? 1 : 0.75f, 30, 180, 300);
        target.baseObject = Make("Base", root.transform).transform;
        foreach (var half in new[] { "Left", "Right" }) Make(half, target.baseObject).AddComponent<MeshRenderer>();
        if (isDouble)
        {
            Make("SecondPartTexture", root.transform).AddComponent<MeshRenderer>();
            // The centre, 0.72 out at 60 degrees (about (0.36, 0.62)), is 0.1 beyond the 0.62
            // half-width of the 1.24 SecondMainZone.
            Zone<BoxCollider2D>("SecondDoublePoint", root.transform, "SecondDoublePoint", 0.72f, 60, 0.16f);
            Zone<BoxCollider2D>("SecondMainZone", root.transform, "MainZone", 0, 0, 1.24f);
        }
        // It sits at (0.5, 0), 0.15 beyond the 0.35 half-width of the 0.7 MainZone.
        Zone<BoxCollider2D>("DoublePoint", root.transform, "DoublePoint", 0.5f, 0, 0.16f);
        Zone<BoxCollider2D>("DeathZone", root.transform, "DeathTag", 0.5f, 120, 0.16f);
        target.knifesPool = Make("Knifes", root.transform).transform;
        // The stuck knife is a child of knifesPool, not of the root. It sits at 240 degrees, about
        // (-0.25, -0.43), and carries DeathTag like the DeathZone.
        var stuck = Zone<BoxCollider2D>("TargetKnife", target.knifesPool, "DeathTag", 0.5f, 240, 0.16f).gameObject;
        stuck.AddComponent<SpriteRenderer>();
        stuck.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var stuckKnife = stuck.AddComponent<TargetKnife>();
        (stuckKnife.minTorque, stuckKnife.maxTorque) = (1, 3);
        Zone<BoxCollider2D>("MainZone", root.transform, "MainZone", 0, 0, 0.7f);
        // Disabled, so the Animator's SetTrigger schedules no OnAnimationEnd message until it is
        // enabled; AnimationExplosion starts disabled too.
        target.explodesAnimator = Make("Explosion", root.transform).AddComponent<Animator>();
        (target.explodesAnimator.enabled, target.explodesAnimator.endEvent) = (false, "OnAnimationEnd");
        target.explodesAnimator.gameObject.AddComponent<AnimationExplosion>().enabled = false;
        return target;
    }
}
