/*
 * Runs a per-frame state machine that grows a text label vertically from zero height, holds it for
 * a set number of frames, then shrinks it back and goes idle. ShowText restarts the cycle, and
 * subclasses can react to each transition through OnChangeState.
 */
using UnityEngine;
using UnityEngine.UI;

public class Label : MonoBehaviour
{
    public enum State
    {
        Open, KeepOpen, Close, Idle
    }

    public State _currentState;
    private int _timer;
    public Text Text;
    public int TimeToShow;
    public float AnimationSpeed;

    void Awake()
    {
        Text = GetComponentInChildren<Text>();
        // Starts collapsed at zero height, so the label stays hidden until ShowText opens it.
        transform.localScale = new Vector3(1,0,1);
        _currentState = State.Idle;
    }

    public void ShowText(string text, Color color)
    {
        Text.text = text;
        Text.color = color;
       _currentState = State.Open;
       // Resetting the timer here restarts the cycle even if the label is already showing, growing
       // from whatever height it has now.
       _timer = 0;
    }

    public virtual void OnChangeState(State state)
    {
        
    }

    public void Update()
    {
        if (_currentState == State.Open)
        {
            var localScale = transform.localScale;
            localScale.y += AnimationSpeed;
            transform.localScale = localScale;

            if (localScale.y >= 1)
            {
                // Snaps to exactly full height because the last step can overshoot past it.
                transform.localScale = new Vector3(1,1,1);
                _currentState = State.KeepOpen;
                OnChangeState(State.KeepOpen);
            }
        }
        else if (_currentState == State.KeepOpen)
        {
            // TimeToShow counts Update calls, not seconds, so how long the label is held depends
            // on frame rate.
            _timer++;

            if (_timer >= TimeToShow)
            {
                _timer = 0;
                _currentState = State.Close;
                OnChangeState(State.Close);
            }
        }
        else if (_currentState == State.Close)
        {
            var localScale = transform.localScale;
            localScale.y -= AnimationSpeed;
            transform.localScale = localScale;

            // The last step can undershoot below zero, so the scale is set back to exactly zero
            // height below.
            if (localScale.y <= 0)
            {
                _currentState = State.Idle;
                OnChangeState(State.Idle);
                transform.localScale = new Vector3(1,0,1);
            }
        }
    }
}
