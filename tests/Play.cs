using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes as a player would: the engine's state is shared, so tests run one at a time.</summary>
static class Play
{
    public static readonly StringWriter Log = new StringWriter();
    public static GameManager Game => GameManager.instance;
    public static Target Current => Game.GetCurrentTarget();

    /// <summary>A fresh install (new prefs file) at the given level, scene 1 loaded.</summary>
    public static void Start(int level = 0, int seed = 1)
    {
        PlayerPrefs.path = Path.GetTempFileName();
        PlayerPrefs.SetInt("SavedLevel", level);
        Load(1, seed);
    }

    public static void Load(int scene, int seed = 1)
    {
        Console.SetOut(Log);
        UnityEngine.Purchasing.UnityPurchasing.SetOwned(IAPManager.disableAD, false);
        Log.GetStringBuilder().Clear();
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        EngineHost.LoadScene(scene);
        EngineHost.Run(0.1f);
    }

    public static void Press(string label) => Program.Press(label);

    public static void PressPlay()
    {
        Press("Play");
        EngineHost.Run(1);
    }

    /// <summary>The knife in play: a released knife falls among the broken parts.</summary>
    public static Knife Thrown => EngineHost.FindAll<Knife>().First(k => k.transform.parent == null);

    /// <summary>The degrees the target turns while a knife thrown now flies to its rim.</summary>
    static float _turn;

    /// <summary>The angle, in degrees, between a part of the target, where it will be when a knife thrown now lands, and the knife's line.</summary>
    public static float Angle(Transform item)
    {
        var offset = Quaternion.Euler(new Vector3(0, 0, _turn)) * (item.position - Current.transform.position);
        float facing = Game.ThrowSide == GameManager.Side.Left ? -1 : 1;
        return Math.Abs(MathF.Atan2(offset.y, offset.x * facing) * Mathf.Rad2Deg);
    }

    public static Transform Part(string name) =>
        name == "Coin" ? Current.CoinInGame?.transform : Current.transform.Find(name) ?? Current.knifesPool.Find(name);

    /// <summary>Taps when the named part will face the knife as it lands, then lets it land.</summary>
    public static void ThrowAt(string name) => ThrowWhen(() => Angle(Part(name)) < 3);

    /// <summary>Taps when no rim part is near the knife's line, so it lands in the body.</summary>
    public static void ThrowAtBody() => ThrowWhen(() =>
        new[] { "DoublePoint", "DeathZone", "TargetKnife", "SecondDoublePoint", "Coin" }.Select(Part).All(p => p == null || Angle(p) > 40));

    static void ThrowWhen(Func<bool> aimed)
    {
        for (int i = 0; i < 3000; i++)
        {
            var rim = Part("DoublePoint").position - Current.transform.position;
            EngineHost.Frame();
            var now = Part("DoublePoint").position - Current.transform.position;
            float turn = (MathF.Atan2(now.y, now.x) - MathF.Atan2(rim.y, rim.x)) * Mathf.Rad2Deg;
            float frames = (Math.Abs(Thrown.transform.position.x - Current.transform.position.x) - 0.9f) / Game.KnifeThrowSpeed;
            _turn = ((turn + 540) % 360 - 180) * frames;
            if (!Thrown._updateSide && !Game.cameraManager._needToTranslateCamera && aimed()) break;
        }
        var knife = Thrown;
        EngineHost.Tap();
        for (int i = 0; i < 100 && knife._isFlying; i++) EngineHost.Frame();
        EngineHost.Run(0.1f);
    }

    public static string Labels() => string.Join(",", EngineHost.FindAll<FloatingLabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.Text.text));
}
