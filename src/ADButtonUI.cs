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
  }
}
