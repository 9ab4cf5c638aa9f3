/*
 * Extends Target with a second layer found by child name in Awake. The first OnHit removes that
 * layer's sprite and its two colliders and reports the target as not destroyed. Later hits defer
 * to Target.OnHit.
 */
using UnityEngine;

// For double-layer targets
public class DoubleTarget : Target {
  private GameObject SecondLayerSprite;
  private GameObject[] SecondCollider;
  private bool _hasSecondLayer;

  private void Awake() {
    SecondCollider = new GameObject[2];
    SecondCollider[0] = transform.Find("SecondMainZone").gameObject;
    SecondCollider[1] = transform.Find("SecondDoublePoint").gameObject;
    SecondLayerSprite = transform.Find("SecondPartTexture").gameObject;
    _hasSecondLayer = true;
  }

  public override bool OnHit() {
    if (_hasSecondLayer) {
      _hasSecondLayer = false;
      DestroySecondLayer();
      // A false result makes GameManager.OnKnifeFullInTarget spawn parts and issue a new knife
      // while keeping this target.
      return false;
    } else {
      return base.OnHit();
    }
  }

  public void DestroySecondLayer() {
    Destroy(SecondLayerSprite);
    foreach (var col in SecondCollider) {
      Destroy(col);
    }
  }
}
