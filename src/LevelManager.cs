/*
 * Tracks the current level and the targets killed in it. It picks each next target from that
 * level's own pool or, past the last configured level, from TargetPool's shared pool. OnKillTarget
 * reports when the level's target count is reached, and SetUpNextLevel advances and saves the
 * level.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelManager : MonoBehaviour {
  public int CurrentLevel; // Read only
  public int KilledTargets;

  [Serializable]
  public class Level {
    public int TargetCount;
    public LevelTargetPool TargetPool;
  }

  public Level[] Levels;

  public bool OnKillTarget() {
    KilledTargets++;
    if (CurrentLevel >= Levels.Length) {
      // Beyond the configured levels, every level needs MaxTargetAfterLevels kills, and the
      // counter restarts at 0 on completion.
      if (GameManager.instance._targetPool.MaxTargetAfterLevels <= KilledTargets) {
        KilledTargets = 0;
        return true;
      } else {
        return false;
      }
    } else {
      if (Levels[CurrentLevel].TargetCount <= KilledTargets) {
        // The counter is held at count−1 rather than reset, so with TargetCount 5 it stays at 4
        // and every further kill also reports completion.
        KilledTargets = Levels[CurrentLevel].TargetCount - 1;
        return true;
      } else {
        return false;
      }
    }
  }

  [ContextMenu("Set Up Next Level")]
  public void SetUpNextLevel() {
    CurrentLevel++;
    PlayerPrefs.SetInt("SavedLevel", CurrentLevel);
    KilledTargets = 0;
  }

  public Target GetNextTarget() {
    if (CurrentLevel >= Levels.Length) {
      return GameManager.instance._targetPool.GetRandomTarget();
    } else {
      return Levels[CurrentLevel].TargetPool.GetRandomElement();
    }
  }

  public void ResetCurrentLevel() {
    KilledTargets = 0;
  }

  public int GetCurrentTotalTargets() {
    if (CurrentLevel >= Levels.Length) {
      return GameManager.instance._targetPool.MaxTargetAfterLevels;
    } else {
      return Levels[CurrentLevel].TargetCount;
    }
  }
}
