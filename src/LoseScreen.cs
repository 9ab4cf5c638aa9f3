/*
 * Lose window: on open it shows the last and best scores and triggers the label's show animation;
 * on close it triggers the hide animation and reports the player's death to GameManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoseScreen : UIWindowBase
{
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI bestScoreText;
    public Animator WinLabelAnimation;
    public override void Init(params object[] parameters)
    {
        progressText.text = "Last score: " +  GameManager.instance.Score;
        bestScoreText.text = "Best score: " +  GameManager.instance.BestScore;
        WinLabelAnimation.SetTrigger("PlayOn");
    }
    
    public override void OnCloseUI()
    { 
        WinLabelAnimation.SetTrigger("playOff");
        GameManager.instance.OnPlayerDeath();
    }
}
