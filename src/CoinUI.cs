/*
 * Animates one coin sprite on the in-game canvas in two phases. It first eases from its start
 * toward a random nearby point, then eases toward an end point. On arrival it credits one coin,
 * refreshes the UI and destroys itself. _endPos is set only by the two-argument ResetAnimation;
 * otherwise it stays at the zero vector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CoinUI : MonoBehaviour {

  public float speed = 0.15f;
  public float spreadSpeed = 0.15f;
  public float Spread = 70f;

  private Vector3 _startPos, _middlePos, _endPos;
  private byte _state;
  // Start is called before the first frame update

  void Start() {
    _startPos = transform.position;
    // When ResetAnimation is called right after Instantiate, Start still runs afterward. It
    // re-reads the start from the already moved transform and re-rolls this point. Each axis
    // offset lies in [-Spread, Spread], so with Spread 70 the point is at most 70 units away in x
    // and in y.
    _middlePos = _startPos + (Vector3.down * Random.Range(-1f, 1f) * Spread) + Vector3.left * Random.Range(-1f, 1f) * Spread;
    _state = 0;
  }

  public void ResetAnimation(Vector3 startpos) {
    transform.SetParent(GameManager.instance.UiManager.InGameCanvas.transform);
    _startPos = startpos;
    transform.position = startpos;
    _middlePos = _startPos + (Vector3.down * Random.Range(-1f, 1f) * Spread) + Vector3.left * Random.Range(-1f, 1f) * Spread;
    _state = 0;
  }

  public void ResetAnimation(Vector3 startpos, Vector3 endPos) {
    ResetAnimation(startpos);
    _endPos = endPos;
  }

  private void Update() {
    // 1st state
    if (_state == 0) {
      var pos = transform.position;
      // Because the current position is fed back in as the start, each frame covers a fixed share
      // of the remaining gap. SmoothStep at 0.15 gives 0.15²·(3−2·0.15) ≈ 0.061, so about 6% of
      // the gap per frame.
      pos.x = Mathf.SmoothStep(pos.x, _middlePos.x, spreadSpeed);
      pos.y = Mathf.SmoothStep(pos.y, _middlePos.y, spreadSpeed);
      pos.z = Mathf.SmoothStep(pos.z, _middlePos.z, spreadSpeed);
      transform.position = pos;
      // Switches phase once the remaining gap is under a twentieth of the original start-to-middle
      // distance.
      if (Vector3.Distance(pos, _middlePos) < Vector3.Distance(_startPos, _middlePos) / 20) {
        _state = 1;
      }
    }
    // 2nd state
    if (_state == 1) {
      var pos = transform.position;
      pos.x = Mathf.SmoothStep(pos.x, _endPos.x, speed);
      pos.y = Mathf.SmoothStep(pos.y, _endPos.y, speed);
      pos.z = Mathf.SmoothStep(pos.z, _endPos.z, speed);
      transform.position = pos;
      // Within 15 units of the end, exactly one coin is credited per CoinUI instance.
      if (Vector3.Distance(pos, _endPos) < 15) {
        GameManager.instance.AddCoin(1);
        GameManager.instance.UiManager.UpdateCurrentUi();
        Destroy(gameObject);
      }
    }
  }
}
