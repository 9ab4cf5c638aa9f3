/*
 * Hides this button's GameObject whenever it is enabled while GameManager reports ads as disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ADButtonUi : MonoBehaviour {

  private Button _button;

  private void OnEnable() {
    _button = GetComponent<Button>();

    if (GameManager.instance.isAdDisabled) {
      _button.gameObject.SetActive(false);
    }
  }
}
