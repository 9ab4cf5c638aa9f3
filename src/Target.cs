/*
 * Drives one spinning target. On enable it may attach a coin and textures every mesh under
 * baseObject. SetSide places it on the throw side at the camera's height with a random angle,
 * direction and speed, and Update spins it while _needToRotate is set. OnHit flags that stuck
 * knives must be released, so OnDestroy then frees them, plays the explosion under the world
 * effects parent and flings the coin. GetTexture also feeds DestroyedPartsManager, so the broken
 * parts share the target's texture.
 */
using System;
using UnityEngine;

public class Target : MonoBehaviour {

  #region Settings

  [Header("Target Settings")]
  public TextureType textureType;
  [HideInInspector]
  public float TargetMinRotation;
  [HideInInspector]
  public float TargetMaxRotation;
  [HideInInspector]
  public float TargetMinRotationSpeed;
  [HideInInspector]
  public float TargetMaxRotationSpeed;
  private GameManager.Side _rotationSide;

  #endregion

  #region Private

  private float _rotationZ;
  private bool _isFlying;
  private float _rotationSpeed;
  public bool _needToRotate;
  #endregion

  #region Destroying
  public Coin CoinGameObject;
  [HideInInspector]
  public Coin CoinInGame;
  public Transform knifesPool;
  [HideInInspector]
  public Vector3[] SpawnPoint, CoinSpawnPoint;
  private bool _needToReleaseTargets;
  public Animator explodesAnimator;
  public Transform baseObject;
  [Range(0, 100)]
  public int CoinSpawnChance;
  #endregion

  #region Texture
  /// <summary>
  /// -2 marks that no random index has been chosen yet. The first GetTexture call fixes one for the
  /// target's life, so its meshes and its broken parts match.
  /// </summary>
  private int _selectedTexture = -2;
  public float PartsSize = 1.4f;
  #endregion

  public enum TextureType {
    Sushi,
    Sushi_2,
    Lotos,
    Bowl,
    /// <summary>
    /// The other values index targetTextures directly, so that array must follow the enum order:
    /// Sushi 0, Sushi_2 1, Lotos 2, Bowl 3.
    /// </summary>
    Random = -1
  }

  #region CoreFunctions

  private void OnEnable() {
    // Spawn coin if neccessary
    if (UnityEngine.Random.Range(0, 100) < CoinSpawnChance) {
      // Spawn coin
      CoinInGame = Instantiate(CoinGameObject);
      // Parenting the coin to the target makes it spin with the target.
      CoinInGame.transform.SetParent(transform);
      CoinInGame.transform.localPosition = GetCoinRandomSpawnPoint();
    }
    // Set up texture
    for (int i = 0; i < baseObject.childCount; i++) {
      // Renderer.material gives each renderer its own material instance, so setting the texture
      // here does not change other targets sharing the material.
      baseObject.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = GetTexture();
    }
    _needToRotate = true;
  }

  public Texture2D GetTexture() {
    if (textureType == TextureType.Random) {
      if (_selectedTexture == -2) {
        _selectedTexture = UnityEngine.Random.Range(0, GameManager.instance.targetTextures.Length);
      }
      return GameManager.instance.targetTextures[_selectedTexture];
    } else {
      return GameManager.instance.targetTextures[(int)textureType];
    }
  }

  public void SetSide(GameManager.Side spawnSide) {
    _needToRotate = true;
    var randomSpawnPosition = GetRandomSpawnPosition();
    // x comes from a random spawn point and is negated for the right side; y follows the camera.
    transform.position = new Vector3((spawnSide == GameManager.Side.Left) ? randomSpawnPosition : -randomSpawnPosition, GameManager.instance.cameraManager.GetCurrentCameraTranslate(), 0);
    int randInt = UnityEngine.Random.Range(0, 2);
    // A 50/50 choice of spin direction: 1 gives Left and 0 gives Right.
    _rotationSide = (randInt == 1 ? GameManager.Side.Left : GameManager.Side.Right);
    if (spawnSide == GameManager.Side.Left) {
      // A left-side target starts from 180°, and a right-side target from its current angle. For
      // example, a left spawn with rotation 30 and a Left spin direction ends at 180−30 = 150°.
      _rotationZ = 180;
    }
    float rotation = UnityEngine.Random.Range(TargetMinRotation, TargetMaxRotation);
    if (_rotationSide == GameManager.Side.Left) {
      rotation = -rotation;
    }
    _rotationSpeed = UnityEngine.Random.Range(TargetMinRotationSpeed, TargetMaxRotationSpeed);
    _rotationZ += rotation;
  }

  private void OnDestroy() {
    // Only targets that went through base OnHit release their knives and explode. Targets removed
    // by MarkOnDestroy without a hit skip all of this.
    if (_needToReleaseTargets) {
      for (int i = 0; i < knifesPool.childCount; i++) {
        // Every child of knifesPool must carry a TargetKnife component.
        knifesPool.GetChild(i).GetComponent<TargetKnife>().OnRelease();
      }
      if (explodesAnimator != null) {
        explodesAnimator.transform.SetParent(GameManager.instance.WorldEffects);
        explodesAnimator.GetComponent<AnimationExplosion>().enabled = true;
        explodesAnimator.enabled = true;
        // Because destruction is deferred, this reads the streak after GameManager's same-frame
        // updates. On a level's last target, the streak has already been reset to 0.
        if (GameManager.instance._perfectHitInARow > 1) {
          explodesAnimator.SetTrigger("Impact_Explosion");
        } else {
          explodesAnimator.SetTrigger("Explodes");
        }
      }
      if (CoinInGame != null) {
        var cRb = CoinInGame.GetComponent<Rigidbody2D>();
        cRb.bodyType = RigidbodyType2D.Dynamic;
        CoinInGame.transform.SetParent(GameManager.instance._destroyedPartsManager.PartsParent);
        bool isLeft = UnityEngine.Random.Range(0, 2) == 0;
        // The coin gets an upward impulse of 2–4 and a sideways impulse of 2–3, in a randomly
        // chosen direction.
        cRb.AddForce(Vector2.up * UnityEngine.Random.Range(2f, 4f) + Vector2.left * UnityEngine.Random.Range(2f, 3f) * (isLeft ? 1 : -1), ForceMode2D.Impulse);
        CoinInGame.MarkOnDestroy();
      }
    }
  }
  #endregion

  private float GetRandomSpawnPosition() {
    // Uses one of the first three spawn points and only its x coordinate.
    return SpawnPoint[UnityEngine.Random.Range(0, 3)].x;
  }

  private Vector3 GetCoinRandomSpawnPoint() {
    return CoinSpawnPoint[UnityEngine.Random.Range(0, 3)];
  }

  public virtual bool OnHit() {
    // Release targets
    _needToReleaseTargets = true;
    // The base target is always finished by one hit.
    return true; // if it is Double, then depends from thing
  }

  // Update is called once per frame
  void Update() {
    // The angle advances by a fixed amount per frame, so at GameManager's 60 fps target a speed of
    // 2 turns 120° per second.
    if (_needToRotate) {
      if (_rotationSide == GameManager.Side.Left) {
        _rotationZ += _rotationSpeed;
      } else {
        _rotationZ -= _rotationSpeed;
      }
      transform.rotation = Quaternion.Euler(new Vector3(0, 0, _rotationZ));
    }
  }

  public void MarkOnDestroy() {
    // The delay keeps the old target visible for 3 seconds while the next one arrives.
    Destroy(gameObject, 3f);
  }

  public void OnKnifeHitRedpart(Vector3 pos) {
    // Without an explosion animator, a red-part hit shows no effect.
    if (explodesAnimator == null) return;
    explodesAnimator.GetComponent<AnimationExplosion>().enabled = true;
    explodesAnimator.transform.position = pos;
    explodesAnimator.enabled = true;
    explodesAnimator.SetTrigger("RedHit");
  }
}
