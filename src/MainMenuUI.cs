/*
 * Main menu window that shows the best score and picks a background sprite, random unless the
 * caller passes an index as the first Init parameter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : UIWindowBase
{
    public TextMeshProUGUI bestScoreText;
    public Image backGround;
    public int currentBG;
    public Sprite[] backGrounds;

    public override void Init(params object[] parameters)
    {
        bestScoreText.text = "Best score: " +  GameManager.instance.BestScore;
        
        if (parameters == null ||parameters.Length == 0)
        {
            currentBG = Random.Range(0, backGrounds.Length);
            backGround.sprite = backGrounds[currentBG];
        }
        else
        {
            // The first parameter must be a boxed int within the bounds of backGrounds.
            currentBG = (int) parameters[0];
        }
        
        backGround.sprite = backGrounds[currentBG];
    }
}
