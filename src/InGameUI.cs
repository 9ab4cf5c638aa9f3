/*
 * Shows score, coins, the one-based level and a bar filled by the share of targets killed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameUI : UIWindowBase
{
    public TextMeshProUGUI score;
    public TextMeshProUGUI coins;
    public TextMeshProUGUI level;
    public Image Image;
    public override void UpdateUI()
    {
        score.text = "" + GameManager.instance.Score;
        coins.text = "" + GameManager.instance.GetCoins();
        level.text = "Level " + (GameManager.instance._levelManager.CurrentLevel + 1);
        // The float cast keeps the fraction: 3 of 4 targets gives 0.75, not 0.
        Image.fillAmount =  (float)GameManager.instance._levelManager.KilledTargets /
                            GameManager.instance._levelManager.GetCurrentTotalTargets();
    }
}
