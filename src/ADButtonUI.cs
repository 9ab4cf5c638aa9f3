using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ADButtonUi : MonoBehaviour {

  private Button _buttonB;

  private void OnEnable() {
    _buttonB = GetComponent<Button>();

    if (GameManager.instance.isAdDisabled) {
      _buttonB.gameObject.SetActive(false);
    }
    // The button is hidden whether or not ads are disabled.
    _buttonB.gameObject.SetActive(false);
  }
}
