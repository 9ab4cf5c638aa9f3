/*
 * Plays the example through its scenes as a player would, and checks one job of the design per
 * test, from the menu and throws to the win and lose screens, purchases, saved progress and small
 * components. Most tests begin with Play.Start, which gives a fresh prefs file, a seeded random
 * state and scene 1. They then press buttons by label and throw by waiting until the turning
 * target brings a named part, or only bare body, in line with the knife. Assertions read the
 * shared GameManager, its UI manager and the console output captured in Log.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test a job of the design's list, through the example's scenes.</summary>
public class JobTests
{
    [Fact]
    public void StartOpensTheMainMenuFromTheLoadingScene()
    {
        // A fresh prefs file means the stored best score of 7 is the only saved value. Load(0) is
        // used instead of Start so the loading scene runs rather than scene 1.
        PlayerPrefs.path = System.IO.Path.GetTempFileName();
        PlayerPrefs.SetInt("BestScore", 7);
        Load(0);
        // The loading scene gets 0.2 seconds of engine time to hand over to the main menu before
        // the checks.
        EngineHost.Run(0.2f);
        var menu = (MainMenuUI)Game.UiManager.GetUi(UIManager.UI.MainMenu);
        Assert.Equal(UIManager.UI.MainMenu, Game.UiManager.CurrentOpenedUI);
        Assert.Equal("Best score: 7", menu.bestScoreText.text);
        Assert.NotNull(menu.backGround.sprite);
        Assert.Contains("Facebook event: App Start", Log.ToString());
    }

    [Fact]
    public void PlayBringsTheKnifeBesideTheTarget()
    {
        Start();
        PressPlay();
        var knife = Thrown;
        Assert.Equal(UIManager.UI.InGame, Game.UiManager.CurrentOpenedUI);
        // The knife starts level with the target, within 3 decimal places, and on the opposite
        // side of x = 0, so the product of the two x values is negative.
        Assert.Equal(Current.transform.position.y, knife.transform.position.y, 3);
        Assert.True(knife.transform.position.x * Current.transform.position.x < 0);
        float cameraY = Game.cameraManager.MainCamera.transform.position.y;
        var layer = Game.BackgroundManager.transform.GetChild(0);
        float layerY = layer.localPosition.y;
        // A body hit at level 0 breaks the target. After a second of engine time the camera has
        // risen by exactly CamHeight and the first background layer has moved.
        ThrowAtBody();
        EngineHost.Run(1);
        Assert.Equal(cameraY + Game.cameraManager.CamHeight, Game.cameraManager.MainCamera.transform.position.y, 3);
        Assert.NotEqual(layerY, layer.localPosition.y);
    }

    [Fact]
    public void HitScoresLevelPlusOne()
    {
        // At level 2 a plain hit is worth level + 1 = 3 points.
        Start(level: 2);
        PressPlay();
        // The streak is preset to 2 so the test can show that a non-perfect hit resets it to 0.
        Game._perfectHitInARow = 2;
        ThrowAtBody();
        Assert.Contains("Hit!", Labels());
        Assert.Equal(3, Game.Score);
        Assert.Equal(0, Game._perfectHitInARow);
        Assert.Contains("Haptic: Success", Log.ToString());
    }

    [Fact]
    public void PerfectHitsCountTheStreakAndGrowWithTheBoost()
    {
        Start();
        PressPlay();
        // The first perfect hit scores 2. The second, shown as "Perfect x2", adds 3, so the total
        // is 2 + 3 = 5.
        ThrowAt("DoublePoint");
        var knife = Thrown;
        Assert.Contains("Perfect!", Labels());
        Assert.Equal(2, Game.Score);
        Assert.True(knife.PerfectEffects[0].activeSelf);
        Assert.Equal(1, knife.GetComponent<Animator>().GetInteger("HitNumber"));
        ThrowAt("DoublePoint");
        Assert.Contains("Perfect x2", Labels());
        Assert.Equal(2 + 3, Game.Score);
    }

    [Fact]
    public void BrokenTargetReleasesItsPartsKnivesAndExplosion()
    {
        Start();
        PressPlay();
        // References are captured before the throw because the target, and later its explosion,
        // are destroyed.
        var target = Current;
        var stuck = target.knifesPool.GetChild(0);
        var explosion = target.explodesAnimator;
        var side = Game.ThrowSide;
        ThrowAtBody();
        // Unity's overloaded == makes a destroyed object compare equal to null, even though the
        // variable still holds a reference.
        Assert.True(target == null);
        Assert.Equal(3, Game._destroyedPartsManager.TargetPartsList.Count);
        Assert.Equal(Game._destroyedPartsManager.PartsParent, stuck.parent);
        Assert.Equal(RigidbodyType2D.Dynamic, stuck.GetComponent<Rigidbody2D>().bodyType);
        Assert.Contains("Explodes", explosion.triggers);
        EngineHost.Run(0.5f);
        Assert.True(explosion == null);
        // Once the target breaks, the throw side flips, and the next target appears on the other
        // side of x = 0 from the old one.
        Assert.NotEqual(side, Game.ThrowSide);
        Assert.True(Current.transform.position.x * target.transform.position.x < 0);
    }

    [Fact]
    public void DoubleTargetLosesItsSecondLayerThenBreaksReleasingCoinKnivesAndExplosion()
    {
        int seed = 0;
        // Seeds 1, 2, … are tried until a target with a coin is generated, since Load seeds the
        // random state that places the coin.
        do Start(level: 1, seed: ++seed); while (Current.CoinInGame == null);
        PressPlay();
        var target = Current;
        var (coin, stuck, explosion) = (target.CoinInGame, target.knifesPool.GetChild(0), target.explodesAnimator);
        var firstKnife = Thrown;
        ThrowAtBody();
        // The first hit only strips the second layer. The target survives and a new knife is
        // readied.
        Assert.Null(target.transform.Find("SecondMainZone"));
        Assert.True(target != null);
        Assert.NotSame(firstKnife, Thrown);
        // The second hit breaks the target, counts one kill, and releases the coin and stuck knife
        // as dynamic bodies along with the explosion.
        ThrowAtBody();
        Assert.True(target == null);
        Assert.Equal(1, Game._levelManager.KilledTargets);
        Assert.Equal(RigidbodyType2D.Dynamic, coin.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(Game._destroyedPartsManager.PartsParent, stuck.parent);
        Assert.Contains("Explodes", explosion.triggers);
    }

    [Fact]
    public void KnifeThroughTheCoinSavesACoin()
    {
        int seed = 0;
        // The seed search is the same as above, here at level 0.
        do Start(seed: ++seed); while (Current.CoinInGame == null);
        PressPlay();
        ThrowAt("Coin");
        Assert.Contains("Coin!", Labels());
        // Two seconds let the coin be collected, after which both the game's count and the "coins"
        // pref read 1.
        EngineHost.Run(2);
        Assert.Equal(1, Game.GetCoins());
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void WonLevelShowsScoreAndCoinsAndHomeGoesToTheMenu()
    {
        Start();
        PressPlay();
        // Level 0 has two targets, and each breaks on one body hit worth 1 point, so two throws
        // win with a score of "2".
        ThrowAtBody();
        ThrowAtBody();
        var win = (WinScreen)Game.UiManager.GetUi(UIManager.UI.WinScreen);
        Assert.Equal(UIManager.UI.WinScreen, Game.UiManager.CurrentOpenedUI);
        Assert.Equal("2", win.Score.text);
        // Between 5 and 9 coin icons fly, inclusive. After 3 seconds the same number of coins has
        // been added.
        Assert.InRange(EngineHost.FindAll<CoinUI>().Count(c => c.gameObject.activeInHierarchy), 5, 9);
        EngineHost.Run(3);
        Assert.InRange(Game.GetCoins(), 5, 9);
        Press("Home");
        Assert.Equal(UIManager.UI.MainMenu, Game.UiManager.CurrentOpenedUI);
    }

    [Fact]
    public void NextGrowsTheSpikeThenStartsTheNextLevel()
    {
        Start();
        PressPlay();
        ThrowAtBody();
        ThrowAtBody();
        // The layer count is taken before Next so the test can show that one full set of
        // BackGroundPrefab layers is added.
        var layers = Game.BackgroundManager.transform.childCount;
        Press("Next");
        // Right after Next, the spike is a child of the camera and the win screen is still open.
        // After a second, the spike is gone, level 1 is running and it has been saved.
        var spike = EngineHost.FindAll<SizeUpSpike>().Single(s => s.transform.parent == Game.cameraManager.MainCamera.transform);
        Assert.Equal(UIManager.UI.WinScreen, Game.UiManager.CurrentOpenedUI);
        EngineHost.Run(1);
        Assert.True(spike == null);
        Assert.Equal(layers + Game.BackgroundManager.BackGroundPrefab.Length, Game.BackgroundManager.transform.childCount);
        Assert.Equal((UIManager.UI.InGame, 1, 1), (Game.UiManager.CurrentOpenedUI, Game._levelManager.CurrentLevel, PlayerPrefs.GetInt("SavedLevel")));
    }

    [Fact]
    public void DeathCountsDownToTheLoseWindowAndRestartResetsTheRun()
    {
        Start();
        PressPlay();
        // One body hit gives a score of 1 before the knife strikes the death zone.
        ThrowAtBody();
        ThrowAt("DeathZone");
        var preDeath = (PredeathScreen)Game.UiManager.GetUi(UIManager.UI.PreDeathScreen);
        Assert.Equal(UIManager.UI.PreDeathScreen, Game.UiManager.CurrentOpenedUI);
        Assert.Contains("Haptic: Failure", Log.ToString());
        // The skip button is still hidden at 1.6 seconds and shown by 2.0 seconds. After 3 more
        // seconds the lose screen replaces the pre-death screen.
        EngineHost.Run(1.6f);
        Assert.False(preDeath.SkipButton.activeSelf);
        EngineHost.Run(0.4f);
        Assert.True(preDeath.SkipButton.activeSelf);
        EngineHost.Run(3);
        var lose = (LoseScreen)Game.UiManager.GetUi(UIManager.UI.LoseScreen);
        Assert.Equal(UIManager.UI.LoseScreen, Game.UiManager.CurrentOpenedUI);
        Assert.Equal(("Last score: 1", "Best score: 1"), (lose.progressText.text, lose.bestScoreText.text));
        Press("Restart");
        // Restart brings the score and the kill count back to 0 and returns to play.
        Assert.Equal((0, 0, UIManager.UI.InGame), (Game.Score, Game._levelManager.KilledTargets, Game.UiManager.CurrentOpenedUI));
    }

    [Fact]
    public void VideoContinuesTheRunWithANewKnife()
    {
        Start();
        PressPlay();
        ThrowAtBody();
        // Hitting a knife already stuck in the target also ends the run, in the same way as the
        // death zone.
        ThrowAt("TargetKnife");
        Assert.Equal(UIManager.UI.PreDeathScreen, Game.UiManager.CurrentOpenedUI);
        Press("Video");
        // One frame passes before the rewarded ad is logged and the run resumes with its score of
        // 1 kept.
        EngineHost.Frame();
        Assert.Contains("Ad shown: rewarded video", Log.ToString());
        Assert.Equal((UIManager.UI.InGame, 1, true), (Game.UiManager.CurrentOpenedUI, Game.Score, Game.IsGameInProgress));
        // The first target broke before the failed throw, so one more body hit breaks the second
        // and wins the level.
        ThrowAtBody();
        Assert.Equal(UIManager.UI.WinScreen, Game.UiManager.CurrentOpenedUI);
    }

    [Fact]
    public void RemoveAdsIsUnpaidUntilOwnedThenHidesItsButton()
    {
        Start();
        // The button object is taken before any press so its active state can be checked after a
        // purchase.
        var button = Game.UiManager.GetUi(UIManager.UI.MainMenu).GetComponentInChildren<ADButtonUi>().gameObject;
        // Load marks the product as not owned, so this first purchase fails and logs "unpaid".
        Press("RemoveAds");
        Assert.False(Game.isAdDisabled);
        Assert.True(button.activeSelf);
        Assert.Contains("failed: unpaid", Log.ToString());
        UnityEngine.Purchasing.UnityPurchasing.SetOwned(IAPManager.disableAD, true);
        Press("RemoveAds");
        Assert.True(Game.isAdDisabled);
        Assert.Equal(1, PlayerPrefs.GetInt("isAdDisabled"));
        Assert.Equal(UIManager.UI.MainMenu, Game.UiManager.CurrentOpenedUI);
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void RestoreShowsTheMenuWithItsBackgroundAndProcessesOwnedProducts()
    {
        Start();
        var menu = (MainMenuUI)Game.UiManager.GetUi(UIManager.UI.MainMenu);
        var background = menu.backGround.sprite;
        Press("Restore");
        Assert.False(Game.isAdDisabled);
        Assert.Equal(UIManager.UI.MainMenu, Game.UiManager.CurrentOpenedUI);
        // Restore leaves the menu open with the same background sprite object.
        Assert.Same(background, menu.backGround.sprite);
        UnityEngine.Purchasing.UnityPurchasing.SetOwned(IAPManager.disableAD, true);
        Press("Restore");
        Assert.True(Game.isAdDisabled);
        Assert.Equal(UIManager.UI.MainMenu, Game.UiManager.CurrentOpenedUI);
    }

    [Fact]
    public void ProgressIsKeptForTheNextRun()
    {
        Start();
        PressPlay();
        ThrowAtBody();
        Game.AddCoin(4);
        Game._levelManager.SetUpNextLevel();
        UnityEngine.Purchasing.UnityPurchasing.SetOwned(IAPManager.disableAD, true);
        Game.GetComponent<IAPManager>().BuyRemoveAD();
        // The path is reassigned to itself, and Load(1) is used instead of Start, so the same
        // prefs file is read again. Load also resets ad ownership to false, so isAdDisabled being
        // true can come only from the saved pref.
        PlayerPrefs.path = PlayerPrefs.path;
        Load(1);
        Assert.Equal((1, 4, 1, true), (Game.BestScore, Game.GetCoins(), Game._levelManager.CurrentLevel, Game.isAdDisabled));
    }

    [Fact]
    public void LabelsOpenHoldAndClose()
    {
        Start();
        Game.UiManager.SpawnFloatingLabel(Vector3.zero, "Hi", Color.green);
        var floating = EngineHost.FindAll<FloatingLabel>().First(l => l.gameObject.activeInHierarchy);
        // Floating labels use bold text. They are idle by 0.4 seconds and destroyed by 1.4
        // seconds.
        Assert.Equal(TMPro.FontStyles.Bold, floating.Text.fontStyle);
        EngineHost.Run(0.4f);
        Assert.Equal(FloatingLabel.State.Idle, floating._currentState);
        EngineHost.Run(1);
        Assert.True(floating == null);

        // A Label is built by hand with a Text child, since the label component is checked apart
        // from any scene prefab.
        var labelObject = new GameObject("Label");
        new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(labelObject.transform);
        var label = labelObject.AddComponent<Label>();
        (label.TimeToShow, label.AnimationSpeed) = (5, 0.25f);
        label.ShowText("Hello", Color.white);
        EngineHost.Run(0.1f);
        // At 0.1 seconds the label is held fully open at scale 1. At 0.3 seconds it is idle and
        // closed at scale 0.
        Assert.Equal((Label.State.KeepOpen, 1f), (label._currentState, label.transform.localScale.y));
        EngineHost.Run(0.2f);
        Assert.Equal((Label.State.Idle, 0f), (label._currentState, label.transform.localScale.y));
    }

    [Fact]
    public void SafeAreaAnchorsTheBaseAndTheBackdropStretchesOverIt()
    {
        // The safe area is set before Start so the scene reads it on load. It is then reset to the
        // full 1080×1920 screen for later code.
        UnityEngine.Screen.safeArea = new Rect(0, 100, 1080, 1700);
        Start();
        UnityEngine.Screen.safeArea = new Rect(0, 0, 1080, 1920);
        var rect = Game.UiManager.BaseRectTransform;
        // The anchors map the safe area onto the screen height: 100/1920 ≈ 0.0521 at the bottom
        // and (100 + 1700)/1920 = 0.9375 at the top.
        Assert.Equal(100f / 1920, rect.anchorMin.y, 4);
        Assert.Equal(1800f / 1920, rect.anchorMax.y, 4);
        // The backdrop is scaled by 1920/1700 ≈ 1.1294, which stretches it from the safe area's
        // height to the full screen.
        Assert.Equal(1920f / 1700, rect.GetChild(0).localScale.y, 4);
    }

    [Fact]
    public void OldestPartsBeyondMaxSqueezeTheCatcherClearsFallenOnesAndDeathClearsAll()
    {
        Start();
        var parts = Game._destroyedPartsManager;
        parts.SpawnTargetParts(Current.transform, Current.GetTexture(), 1);
        var oldest = parts.TargetPartsList[0];
        parts.SpawnTargetParts(Current.transform, Current.GetTexture(), 1);
        EngineHost.Run(0.3f);
        // After two spawns the list holds MaxParts. A third spawn removes the oldest part within
        // 0.55 seconds while the count stays at MaxParts.
        Assert.Equal(parts.MaxParts, parts.TargetPartsList.Count);
        parts.SpawnTargetParts(Current.transform, Current.GetTexture(), 1);
        EngineHost.Run(0.55f);
        Assert.True(oldest == null);
        Assert.Equal(parts.MaxParts, parts.TargetPartsList.Count);
        // After 3 more seconds all parts have fallen and been cleared.
        EngineHost.Run(3);
        Assert.Empty(parts.TargetPartsList);
        parts.SpawnTargetParts(Current.transform, Current.GetTexture(), 1);
        var part = parts.TargetPartsList[0];
        // Player death empties the list at once and disables the collider of a part spawned just
        // before.
        Game.OnPlayerDeath();
        Assert.Empty(parts.TargetPartsList);
        Assert.False(part.polygonCollider.enabled);
    }

    [Fact]
    public void FacebookMenuShowsTheAppLinks()
    {
        // The URL is set before scene 2 loads, so the Facebook menu has an app link to report.
        Application.absoluteURL = "knives://level/3";
        Load(2);
        Assert.Contains("[Fetch Deferred App Link]", EngineHost.Gui);
        Press("Get App Link");
        // A frame passes after each press so the menu redraws its GUI text with the result.
        EngineHost.Frame();
        Assert.Contains("App link: knives://level/3", EngineHost.Gui);
        Press("Fetch Deferred App Link");
        EngineHost.Frame();
        Assert.Contains("No app link", EngineHost.Gui);
    }

    [Fact]
    public void EasyEventAndExplosionFollowAndEnd()
    {
        Start();
        var easy = new GameObject("Event").AddComponent<EasyEvent>();
        int calls = 0;
        // InvokeEvent reaches the listener exactly once.
        easy.CustomEvent.AddListener(() => calls++);
        easy.InvokeEvent();
        Assert.Equal(1, calls);

        var explosion = Current.explodesAnimator.GetComponent<AnimationExplosion>();
        var followed = new GameObject("Followed").transform;
        followed.localPosition = new Vector3(0, 2);
        // The explosion is set to follow a transform at y = 2, then triggered by a red-part hit.
        explosion.SetFollowing(followed);
        Current.OnKnifeHitRedpart(Vector3.zero);
        EngineHost.Frame();
        // After one frame it sits at the followed object's y of 2, with z fixed at -5. It is
        // destroyed within 0.6 seconds.
        Assert.Equal((2f, -5f), (explosion.transform.localPosition.y, explosion.transform.localPosition.z));
        EngineHost.Run(0.6f);
        Assert.True(explosion == null);
    }

    [Fact]
    public void LoadSecondSceneReloadsTheGame()
    {
        Start();
        var before = Game;
        // LoadSecondScene destroys the current GameManager. After 0.1 seconds a new instance has
        // opened the main menu.
        before.LoadSecondScene();
        EngineHost.Run(0.1f);
        Assert.True(before == null);
        Assert.Equal(UIManager.UI.MainMenu, Game.UiManager.CurrentOpenedUI);
    }
}
