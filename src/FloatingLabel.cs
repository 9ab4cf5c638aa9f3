/*
 * Pops a text label in and out. ShowText sets its text and colour and starts a FixedUpdate state
 * machine. The machine grows the scale from zero to the base scale, overshoots to Oversize times
 * it, shrinks back, holds for TimeToShow physics steps, then shrinks to zero and destroys the
 * object. Awake flattens the label and leaves it Idle, so a label never given ShowText still
 * appears at base scale and is destroyed after the hold.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FloatingLabel : MonoBehaviour {
  private Vector3 _baseScale;

  public enum State {
    SizeUp,
    Oversize,
    Downsize,
    Idle,
    Destroy
  }
  public State _currentState;
  public float _timer;
  public TextMeshProUGUI Text;
  public int TimeToShow;
  public float AnimationSpeed;
  public float Oversize;
  public AnimationCurve Curve;
  // Private
  private float _currentTime;

  // Start is called before the first frame update
  private void Awake() {
    _baseScale = transform.localScale;
    Text = GetComponentInChildren<TextMeshProUGUI>();
    transform.localScale = new Vector3(1, 0, 1);
    _currentState = State.Idle;

  }
  #region Public Functions
  public void ShowText(string text, Color color, Vector3 baseScale) {
    _baseScale = baseScale;
    ShowText(text, color);
  }

  public void ShowText(string text, Color color) {
    Text.text = text;
    Text.color = color;
    // Only an exact Color.green match turns the text bold; other colours leave the existing style
    // untouched.
    if (color == Color.green) {
      Text.fontStyle = FontStyles.Bold;
    }
    _currentState = State.SizeUp;
    _timer = 0;
  }
  #endregion

  public void FixedUpdate() {
    if (_currentState == State.SizeUp) {
      var t = transform.localScale;
      _timer = _timer + AnimationSpeed;
      // All three axes take the same value, the y of the base scale being the target. With
      // AnimationSpeed 0.1 and base y 1, this takes 10 steps.
      t.x = t.y = t.z = _timer;
      transform.localScale = t;
      if (t.y >= _baseScale.y) {
        _currentState = State.Oversize;
        _timer = 0;
      }
    } else if (_currentState == State.Oversize) {
      var t = transform.localScale;
      _timer = _timer + AnimationSpeed;
      // The scale is base y plus the counter. With base 1, Oversize 1.2 and AnimationSpeed 0.05,
      // it takes 4 steps to reach 1.2.
      t.x = t.y = t.z = _baseScale.y + _timer;
      transform.localScale = t;
      if (t.y >= _baseScale.y * Oversize) {
        _currentState = State.Downsize;
      }
    } else if (_currentState == State.Downsize) {
      var t = transform.localScale;
      // The counter carries over from Oversize, so it counts back down from the overshoot to zero.
      _timer = _timer - AnimationSpeed;
      t.x = t.y = t.z = _baseScale.y + _timer;
      transform.localScale = t;
      if (t.y <= _baseScale.y) {
        _currentState = State.Idle;
        _timer = 0;
      }
    } else if (_currentState == State.Idle) {
      transform.localScale = _baseScale;
      // Counts FixedUpdate calls, not seconds; at Unity's default 0.02 s step, TimeToShow 50 holds
      // for about one second.
      _timer = _timer + 1;
      if (_timer > TimeToShow) {
        _currentState = State.Destroy;
        // The shrink starts from scale 1, not from the base scale.
        _timer = 1;
      }
    } else if (_currentState == State.Destroy) {
      var t = transform.localScale;
      _timer = _timer - AnimationSpeed;
      t.x = t.y = t.z = _timer;
      transform.localScale = t;
      if (t.y <= 0) {
        Destroy(gameObject);
      }
    }
  }
}
