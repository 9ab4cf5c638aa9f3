/*
 * Supplies random targets from one shared pool, plus the target count used after the configured
 * levels.
 */
using UnityEngine;

public class TargetPool : MonoBehaviour {

  public LevelTargetPool GameObjectTargetPool;
  public int MaxTargetAfterLevels;

  public Target GetRandomTarget() {
    return GameObjectTargetPool.GetRandomElement();
  }
}
