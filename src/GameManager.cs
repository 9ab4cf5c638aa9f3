/*
 * Central singleton that owns the run. Start loads best score, coins, ad setting and level from
 * PlayerPrefs, gathers the sibling managers and shows the main menu. Each round flips the throw
 * side, moves the camera, reuses or spawns the knife, and spawns the next target from
 * LevelManager. Knife callbacks then score hits, break targets and open the win or pre-death
 * screen. Target reads the shared _perfectHitInARow when exploding. Interstitial and rewarded ads
 * go through Appodeal, and rewarded outcomes are routed to the PredeathScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Facebook.Unity;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class GameManager : MonoBehaviour {
  #region Temporary

  /// <summary>
  /// Set in Awake; ADButtonUi, CoinUI, Target and others read it, so they rely on this Awake having
  /// run first.
  /// </summary>
  public static GameManager instance;
  #endregion

  [Header("UI")] public UIManager UiManager;

  [Header("Game State")] public bool IsGameInProgress;

  public int Score;
  public int BestScore;
  private int _currentCoin;

  public enum Side { // Shorter for code
    Left,
    Right
  }

  public Side ThrowSide;

  private int _scoreBoost;
  public int _perfectHitInARow;

  [HideInInspector]
  public TargetPool _targetPool;

  [Header("Managers")]
  public CameraManager cameraManager;

  [HideInInspector]
  public DestroyedPartsManager _destroyedPartsManager;

  [HideInInspector]
  public LevelManager _levelManager;

  [Header("Prefabs")]
  public Knife KnifePrefab;
  private Knife _knifeInGame;
  [HideInInspector]
  public Target _targetInGame;

  [Header("Knife Settings")]
  [Range(0.01f, 0.4f)]
  public float KnifeAnimBetweenTargetsSpeed;
  public float KnifeThrowSpeed;
  [Range(0f, 1f)]
  public float KnifeXPosRandomTranslate;
  [HideInInspector]
  public float CurrentKnifeXPosTranslate;

  [Header("Other")]
  public Texture2D[] targetTextures;
  public Background BackgroundManager;
  public Transform WorldEffects;
  public iOSHapticFeedbackAdvanced HapticFeedbackAdvanced;

  [HideInInspector]
  public float[] startPosRandomOffset;
  private float _currentRandomYOffset;

  public bool isAdDisabled;
  public GameObject SpikePrefab;
  public string AppodealAppKey;

  RewardedVideoCallBack rewardedVideoCallBack;

  private void Awake() {
    // A second GameManager destroys its own GameObject, and the first one stays as instance.
    if (instance == null) {
      instance = this;
    } else {
      Destroy(gameObject);
    }
  }

  public float GetCurrentRandomYOffset() {
    return _currentRandomYOffset;
  }

  public void GenerateRandomTargetYOffset() {
    // Picks one of the first three entries, so the array needs at least three.
    _currentRandomYOffset = startPosRandomOffset[UnityEngine.Random.Range(0, 3)];
  }

  private void Start() {
    rewardedVideoCallBack = new RewardedVideoCallBack();

    FB.Init(delegate () {
      FB.LogAppEvent("App Start");
    });

    Application.targetFrameRate = 60;
    // PlayerPrefs.GetInt yields 0 for missing keys, so a first run starts at level 0 with no coins
    // and ads enabled.
    BestScore = PlayerPrefs.GetInt("BestScore");
    _currentCoin = PlayerPrefs.GetInt("coins");
    isAdDisabled = PlayerPrefs.GetInt("isAdDisabled") == 1;
    cameraManager.Init();
    // These components sit on this same GameObject and must be fetched before SetUpTarget, which
    // asks _levelManager for a target.
    _targetPool = GetComponent<TargetPool>();
    _destroyedPartsManager = GetComponent<DestroyedPartsManager>();
    _levelManager = GetComponent<LevelManager>();
    _levelManager.CurrentLevel = PlayerPrefs.GetInt("SavedLevel");
    _scoreBoost = 0;
    _perfectHitInARow = 0;
    // No knife exists yet; the first one is created by the next SetUpKnifeAndTarget.
    SetUpCamera(false);
    SetUpTarget();
    InitAppodeal();
    UiManager.DisplayUi(UIManager.UI.MainMenu);
  }

  public void SetUpKnifeAndTarget(bool isInstante) {
    GenerateRandomTargetYOffset();
    SetUpCamera(isInstante);
    SetUpKnife();
    SetUpTarget();
  }

  public void SetUpCamera(bool isInstante) {
    // Each call alternates sides, so consecutive rounds come from opposite sides.
    ThrowSide = ThrowSide == Side.Left ? Side.Right : Side.Left;
    cameraManager.OnSetUpKnife(isInstante);
  }

  public void SetUpKnife() {
    if (_knifeInGame == null) {
      _knifeInGame = Instantiate(KnifePrefab);
      _knifeInGame.TranslateToSide(ThrowSide);
      // Rolled only when a new knife is created; a reused knife keeps the previous value.
      CurrentKnifeXPosTranslate = UnityEngine.Random.Range(0f, KnifeXPosRandomTranslate);
      // The knife starts 1.8 units left or right of centre and one camera height below the current
      // camera position.
      _knifeInGame.transform.position = new Vector3(ThrowSide == Side.Left ? -1.8f : 1.8f, cameraManager.CurrentCamTranslate - cameraManager.CamHeight, 0);
    } else {
      _knifeInGame.TranslateToSide(ThrowSide);
    }
    var scale = _knifeInGame.transform.localScale;
    if (ThrowSide == Side.Left) {
      // A negative y scale mirrors the knife for the left side; the magnitude stays 4.
      scale.y = -4;
    } else {
      scale.y = 4;
    }
    _knifeInGame.transform.localScale = scale;
  }

  public void SetUpTarget() {
    if (_targetInGame != null) {
      // The previous target is not removed at once; MarkOnDestroy deletes it after 3 seconds.
      _targetInGame.MarkOnDestroy();
    }
    _targetInGame = Instantiate(_levelManager.GetNextTarget());
    _targetInGame.SetSide(ThrowSide);
    _targetInGame._needToRotate = true;
  }

  /// <summary>
  /// A normal hit resets the streak and boost and awards CurrentLevel+1. A double-point hit awards
  /// (CurrentLevel+1)·(2+_scoreBoost). For example, at level 2 with boost 1, that is 3·3 = 9, and
  /// the boost then rises by one. The knife receives the streak value from before it is
  /// incremented.
  /// </summary>
  public void OnKnifeHitTarget(bool isDoublePoint, bool hasSecondLayer) {
    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
    int currentPoints = 0;
    if (!isDoublePoint) {
      _perfectHitInARow = 0;
      _knifeInGame.DisableAllEffects();
      currentPoints = GetPointPerHit();
      AddScore(currentPoints);
      _scoreBoost = 0;
      UiManager.SpawnFloatingLabel(_targetInGame.transform.position + Vector3.up, "Hit!", Color.yellow);
    } else {
      _knifeInGame.OnPerfectHit(_perfectHitInARow);
      _perfectHitInARow++;
      currentPoints = GetPrefectPoints();
      AddScore(currentPoints);
      if (_perfectHitInARow > 1) {
        UiManager.SpawnFloatingLabel(_targetInGame.transform.position + Vector3.up + (ThrowSide == Side.Left ? Vector3.left : Vector3.right) * 0.5f, "Perfect x" + _perfectHitInARow, Color.green);
      } else {
        UiManager.SpawnFloatingLabel(_targetInGame.transform.position + Vector3.up + (ThrowSide == Side.Left ? Vector3.left : Vector3.right) * 0.5f, "Perfect!", Color.green);
      }
      _scoreBoost++;
    }
    var ui = ((InGameUI)UiManager.GetUi(UIManager.UI.InGame));
    var UiPoint = ui.score.transform.position;
    // The "+N" label sits at a fixed offset of 170 down and 160 left of the score text.
    UiManager.SpawnFloatingLabel(UiPoint + Vector3.down * 170 + Vector3.left * 160, "+" + currentPoints, Color.yellow, false);
    // Stops the target spinning once a knife has landed in it.
    _targetInGame._needToRotate = false;
  }

  public void InitAppodeal() {
    Appodeal.setRewardedVideoCallbacks(rewardedVideoCallBack);
    // The two ad types are combined with a bitwise OR so both are initialised in one call.
    Appodeal.initialize(AppodealAppKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
  }

  public void ShowAdAppodeal() {
    if (!isAdDisabled) {
      StartCoroutine(ShowAppodealAD(Appodeal.INTERSTITIAL));
    }
  }

  /// <summary>
  /// Checks once per frame until the ad reports loaded, then shows it.
  /// </summary>
  IEnumerator ShowAppodealAD(int adtype) {
    bool isAdLoaded = false;
    while (!isAdLoaded) {
      isAdLoaded = Appodeal.isLoaded(adtype);
      yield return 0;
    }
    Appodeal.show(adtype);
  }

  /// <summary>
  /// Unlike the interstitial, the rewarded ad is shown regardless of isAdDisabled.
  /// </summary>
  public void ShowRewardedAdAppodeal() {
    StartCoroutine(ShowAppodealAD(Appodeal.REWARDED_VIDEO));
  }

  public void AddScore(int addScore) {
    Score += addScore;
    if (Score > BestScore) {
      BestScore = Score;
    }
    // Writes the best score on every call, even when it did not change.
    PlayerPrefs.SetInt("BestScore", BestScore);
  }

  private int GetPointPerHit() {
    return _levelManager.CurrentLevel + 1;
  }

  private int GetPrefectPoints() {
    return GetPointPerHit() * (2 + _scoreBoost);
  }

  public void OnKnifeFullInTarget(ContactPoint2D getContact) {
    // True means the target is finished: always for a plain Target, and on the second hit for a
    // DoubleTarget.
    if (_targetInGame.OnHit()) {
      // Unity defers the actual destruction to the end of the frame, so _targetInGame and its
      // transform are still usable below.
      Destroy(_targetInGame.gameObject);
      // Spawn all parts
      _destroyedPartsManager.SpawnTargetParts(_targetInGame.transform, _targetInGame.GetTexture(), _targetInGame.PartsSize);
      // Ends him if it's neсessary
      if (_levelManager.OnKillTarget()) {
        // Dead
        _scoreBoost = 1; // After this, PerfectScore
        IsGameInProgress = false;
        // The finished knife is dropped; the next round creates a fresh one through SetUpKnife.
        _knifeInGame.MarkOnDestroy(false);
        _knifeInGame = null;
        _perfectHitInARow = 0;
        // Spawn coins
        var coinsCount = UnityEngine.Random.Range(5, 10);
        // Random.Range with int bounds excludes the maximum, so this spawns 5 to 9 coins. Each
        // coin flies from the target's screen position to the coin counter's parent.
        for (int i = 0; i < coinsCount; i++) {
          CoinUI ui = Instantiate(_targetPool.GetRandomTarget().CoinGameObject.CoinUi);
          var UiPos = cameraManager.MainCamera.WorldToScreenPoint(_targetInGame.transform.position);
          var inGameUi = ((InGameUI)UiManager.GetUi(UIManager.UI.InGame));
          var UiPoint = inGameUi.coins.transform.parent.position;
          ui.ResetAnimation(UiPos, UiPoint);
        }
        UiManager.UpdateCurrentUi();
        UiManager.DisplayUi(UIManager.UI.WinScreen);
      } else {
        // Spawn new Target
        SetUpKnifeAndTarget(false);
      }
    } else {
      // Second layer
      _destroyedPartsManager.SpawnTargetParts(_targetInGame.baseObject, _targetInGame.GetTexture(), _targetInGame.PartsSize);
      // The target survives, so only the knife is replaced, on the same side and without moving
      // the camera.
      _knifeInGame.MarkOnDestroy(false);
      _knifeInGame = null;
      SetUpKnife();
    }
    UiManager.UpdateCurrentUi();
  }

  public Target GetCurrentTarget() {
    return _targetInGame;
  }

  public void AddCoin(int coinCount) {
    _currentCoin += coinCount;
    // Saves the coin total on every change.
    PlayerPrefs.SetInt("coins", _currentCoin);
  }

  public int GetCoins() {
    return _currentCoin;
  }

  public void OnKnifeHitVoid(Vector3 pos) {
    // Plays the red-hit effect at the contact point, drops the knife, stops play and opens the
    // pre-death screen.
    _targetInGame.OnKnifeHitRedpart(pos);
    _knifeInGame.MarkOnDestroy(true);
    _knifeInGame = null;
    IsGameInProgress = false;
    UiManager.UpdateCurrentUi();
    UiManager.DisplayUi(UIManager.UI.PreDeathScreen);
    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);
  }

  /// <summary>
  /// Clears score, streak, boost, debris and the kill count; CurrentLevel is kept.
  /// </summary>
  public void OnPlayerDeath() {
    _perfectHitInARow = 0;
    _destroyedPartsManager.DeliteAllParts();
    _scoreBoost = 0;
    Score = 0;
    _levelManager.ResetCurrentLevel();
  }

  public void LoadSecondScene() {
    SceneManager.LoadScene(1);
  }

  private void Update() {
    // Input
    if (Input.GetMouseButtonDown(0) && IsGameInProgress && !_knifeInGame._updateSide && !cameraManager._needToTranslateCamera) {
      _knifeInGame.Throw();
    }
  }

  /// <summary>
  /// A load failure, an expiry or a close before the end all count as declining the offer, via
  /// OnNoButtonPressed. A completed video calls OnVideoFinished.
  /// </summary>
  public class RewardedVideoCallBack : IRewardedVideoAdListener {
    public void onRewardedVideoLoaded(bool precache) {
    }

    public void onRewardedVideoFailedToLoad() {
      (GameManager.instance.UiManager.GetUi(UIManager.UI.PreDeathScreen) as PredeathScreen).OnNoButtonPressed();
    }

    public void onRewardedVideoShown() {
    }

    public void onRewardedVideoFinished(double amount, string name) {
      (GameManager.instance.UiManager.GetUi(UIManager.UI.PreDeathScreen) as PredeathScreen).OnVideoFinished();
    }

    public void onRewardedVideoClosed(bool finished) {
      // A close after completion does nothing here; the reward path is onRewardedVideoFinished.
      if (!finished) {
        (GameManager.instance.UiManager.GetUi(UIManager.UI.PreDeathScreen) as PredeathScreen).OnNoButtonPressed();
      }
    }

    public void onRewardedVideoExpired() {
      (GameManager.instance.UiManager.GetUi(UIManager.UI.PreDeathScreen) as PredeathScreen).OnNoButtonPressed();
    }
  }
}
