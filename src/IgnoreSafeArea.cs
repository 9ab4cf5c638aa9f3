/*
 * Stretches this RectTransform vertically by the ratio of canvas height to safe-area height, then
 * shifts it down by the safe-area offsets so it fills the whole screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreSafeArea : MonoBehaviour {
  private RectTransform _rectTransform;

  private void Start() {
    _rectTransform = GetComponent<RectTransform>();
    var rect = Screen.safeArea;
    var safeHeight = rect.height;
    var userHeight = GameManager.instance.UiManager.InGameCanvas.pixelRect.height;
    var dTop = userHeight - safeHeight;
    // For example, a 2436-pixel canvas with a 2250-pixel safe area gives a scale of about 1.083.
    var scaleFactor = userHeight / safeHeight;
    _rectTransform.localScale = new Vector3(1, scaleFactor, 1);
    this.transform.localPosition = new Vector3(0, (dTop / 2) - rect.y - 1, 0);
  }
}
