/*
 * Win window that plays its show animation on open, shows score and coins, and on close plays the
 * hide animation and switches the background.
 */
using TMPro;
using UnityEngine;

public class WinScreen : UIWindowBase
{
    public TextMeshProUGUI Score;
    public TextMeshProUGUI Coin;
    public Animator animator;
    public override void Init(params object[] parameters)
    {
        animator.SetTrigger("PlayOn");
    }

    public override void UpdateUI()
    {
        Score.text = "" + GameManager.instance.Score;
        Coin.text = "" + GameManager.instance.GetCoins();
    }
    public override void OnCloseUI()
    { 
        animator.SetTrigger("playOff");
        GameManager.instance.BackgroundManager.SwitchbackGround();
    }

    public void OnHomePressed()
    {
        GameManager.instance.SetUpTarget();
    }

    public void OnNextPressed()
    {
        // Spawns SpikePrefab as a child of the main camera; the level change itself is not made
        // here.
        Instantiate(GameManager.instance.SpikePrefab, GameManager.instance.cameraManager.MainCamera.transform);
    }
}
