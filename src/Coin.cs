/*
 * Turns a picked-up coin into feedback: a floating label above the in-game target and a CoinUI
 * animation, then removes the coin.
 */
using UnityEngine;
public class Coin : MonoBehaviour
{
    public CoinUI CoinUi;
    public void OnPickUp()
    {
        GameManager.instance.UiManager.SpawnFloatingLabel(GameManager.instance._targetInGame.transform.position + Vector3.up * 0.7f, "Coin!",
            Color.yellow);

        CoinUI coinUi = Instantiate(CoinUi);
        // The coin's world position is converted to screen space so the CoinUI animation starts
        // where the coin appears on screen.
        Vector3 start = GameManager.instance.cameraManager.MainCamera.WorldToScreenPoint(transform.position);
        // The animation ends at the parent of the in-game UI's coins element.
        Vector3 end = ((InGameUI)GameManager.instance.UiManager.GetUi(UIManager.UI.InGame)).coins.transform.parent
            .position;
        coinUi.ResetAnimation(start,end);
        Destroy(gameObject);
    }


    public void MarkOnDestroy()
    {
        // Destruction is delayed by 5 seconds.
        Destroy(gameObject,5f);
    }
}
