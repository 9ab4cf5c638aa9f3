/*
 * Countdown shown before the player is declared dead. FixedUpdate counts physics ticks, reveals
 * the skip button after two seconds, and switches to the lose screen after five while the timer
 * circle drains. The video button freezes the count, and OnVideoFinished resumes play in the
 * in-game window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PredeathScreen : UIWindowBase
{
    private float _ticksBeforeSkip;
    private float _ticksBeforeDeath;
    private float _timer;
    private bool _freezeTimer;
    public GameObject SkipButton;

    public Image timerCircle;

    public Animator animator;
    public override void Init(params object[] parameters)
    {
        animator.SetTrigger("Showing");
        // Converts seconds to tick counts: at a 0.02 s fixed step, 2 s is 100 ticks and 5 s is
        // 250.
        _ticksBeforeSkip = 2 * (1f/Time.fixedDeltaTime);
        _ticksBeforeDeath = 5 * (1f/Time.fixedDeltaTime);
        _timer = 0;
        _freezeTimer = false;
        SkipButton.SetActive(false);
    }

    public void OnNoButtonPressed()
    {
        GameManager.instance.UiManager.DisplayUi(UIManager.UI.LoseScreen);
    }

    private void FixedUpdate()
    {
        if(!_freezeTimer)
            _timer++;

        if (_timer > _ticksBeforeSkip)
        {
            if (!SkipButton.activeInHierarchy)
            {
                SkipButton.SetActive(true);
            }
         
        }

        if (_timer > _ticksBeforeDeath)
        {
            GameManager.instance.UiManager.DisplayUi(UIManager.UI.LoseScreen);
        }
        // The fill runs from 1 at zero ticks down to 0 at the death threshold; for example, 125 of
        // 250 ticks gives 0.5.
        timerCircle.fillAmount = 1-(_timer / _ticksBeforeDeath);
    }

    public void OnShowVideoPressed()
    {
        _freezeTimer = true;
        GameManager.instance.ShowRewardedAdAppodeal();
    }

    public void OnVideoFinished()
    {
        GameManager.instance.SetUpKnife();
        GameManager.instance.IsGameInProgress = true;
        GameManager.instance.UiManager.DisplayUi(UIManager.UI.InGame);
    }

    public override void OnCloseUI()
    {
        animator.SetTrigger("Showing");
    }
}
