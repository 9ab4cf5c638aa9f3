/*
 * Handles a knife stuck in a target. OnRelease moves it under the parts parent, makes its body
 * dynamic and spins it with a random impulse. Half a second later the knife is allowed to destroy
 * itself one second after it goes off screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetKnife : MonoBehaviour {

  private Rigidbody2D _rigidBody2D;
  private SpriteRenderer _spriteRenderer;

  public float minTorque;
  public float maxTorque;

  private bool _needToDestroy;

  // Use this for initialization
  void Start() {
    // OnRelease uses these cached components, so it must not be called before Start has run.
    _rigidBody2D = GetComponent<Rigidbody2D>();
    _spriteRenderer = GetComponent<SpriteRenderer>();
  }

  public void OnRelease() {
    // 1. Unparent
    tag = "Untagged";
    transform.SetParent(GameManager.instance._destroyedPartsManager.PartsParent);
    // 2. Change tupe of rigidBody
    _rigidBody2D.bodyType = RigidbodyType2D.Dynamic;
    // 3. Rotation
    _rigidBody2D.AddTorque(Random.Range(minTorque, maxTorque), ForceMode2D.Impulse);
    // 4. Wait some times
    StartCoroutine(WaitCourutine());
  }

  IEnumerator WaitCourutine() {
    // Until this delay ends, the knife is kept even when it is not visible.
    yield return new WaitForSeconds(0.5f);
    _needToDestroy = true;
  }

  // Update is called once per frame
  void Update() {
    if (!_spriteRenderer.isVisible && _needToDestroy) {
      // isVisible is false when no camera renders the sprite.
      Destroy(gameObject, 1f);
    }
  }
}
