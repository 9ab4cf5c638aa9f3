/*
 * Owns the game's windows and switches between them by UI value. DisplayUi closes the current
 * window (OnCloseUI, then deactivate), activates the new one and calls Init, then UpdateUI.
 * CurrentOpenedUI is the shared state that later closes and refreshes rely on. It also fits a base
 * rect to the device safe area and spawns floating labels, and its button handlers start, continue
 * or restart play through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public enum UI
    {
        /// <summary>
        /// Values start at 1, so a CurrentOpenedUI of 0 matches no case; GetUi then returns null
        /// and closing or refreshing does nothing.
        /// </summary>
        MainMenu = 1, WinScreen = 2, LoseScreen = 3, InGame = 4, PreDeathScreen = 5
    }

    public FloatingLabel FloatingLabelPrefab;
    [HideInInspector]
    public Canvas InGameCanvas;
    public RectTransform BaseRectTransform;
    
    public UIWindowBase UIMainMenu;
    public UIWindowBase UIWinLevel;
    public UIWindowBase UILoseLevel;
    public UIWindowBase UIInGame;
    public UIWindowBase UIPreDeathScreen;

    public UI CurrentOpenedUI;

    public int DeathInARow;

    // Start is called before the first frame update
    void Start()
    {
        InGameCanvas = GetComponent<Canvas>();
        var safeArea = Screen.safeArea;
        var anchorMin = safeArea.position;
        var anchorMax = safeArea.position  + safeArea.size;
       // Dividing pixel positions by the canvas pixel size gives 0..1 anchors; for example, a 44
       // px top inset on a 2436 px tall canvas puts anchorMax.y at 2392/2436, about 0.982.
       anchorMin.x /= InGameCanvas.pixelRect.width;
       anchorMin.y /= InGameCanvas.pixelRect.height;
       anchorMax.x /= InGameCanvas.pixelRect.width;
       anchorMax.y /= InGameCanvas.pixelRect.height;
       BaseRectTransform.anchorMin = anchorMin;
       BaseRectTransform.anchorMax = anchorMax;
    }

    public void SpawnFloatingLabel(Vector3 inGamePos, string text, Color color)
    {
        SpawnFloatingLabel(inGamePos, text, color, true);
    }
    
    public void SpawnFloatingLabel(Vector3 inGamePos, string text, Color color, bool isInGamePos)
    {
        // When isInGamePos is false, the position is already in screen pixels and is used as is.
        var screenPos = inGamePos;
        if (isInGamePos)
        {
            screenPos = GameManager.instance.cameraManager.MainCamera.WorldToScreenPoint(inGamePos);
        }
        var floatingLabel = Instantiate(FloatingLabelPrefab);
        floatingLabel.transform.SetParent(InGameCanvas.transform);
        floatingLabel.transform.position = screenPos;
        floatingLabel.ShowText(text, color);
    }

    public void UpdateCurrentUi()
    {
        var ui = GetUi(CurrentOpenedUI);

        if (ui != null)
        {
            ui.UpdateUI();
        }
    }

    /// <summary>
    /// Overload for callers that pass a plain int; the number is cast to UI unchecked, so it must
    /// match one of the UI values.
    /// </summary>
    public void DisplayUi(int uiToOpen)
    {
        CloseCurrentUi();
        UIWindowBase ui = GetUi((UI)uiToOpen);
        CurrentOpenedUI = (UI)uiToOpen;
        ui.gameObject.SetActive(true);
        ui.Init();
        ui.UpdateUI();
    }
    
    public void DisplayUi(UI uiToOpen, params object[] parameters)
    {
        CloseCurrentUi();
        UIWindowBase ui = GetUi(uiToOpen);
        CurrentOpenedUI = uiToOpen;
        ui.gameObject.SetActive(true);
        ui.Init(parameters);
        ui.UpdateUI();
    }
    
    public void CloseCurrentUi()
    {
        UIWindowBase ui = GetUi(CurrentOpenedUI);

        if (ui != null)
        {
           
            ui.OnCloseUI();
            ui.gameObject.SetActive(false);
        }
    }

    public UIWindowBase GetUi(UI index)
    {
        switch (index)
        {
            case UI.MainMenu: return UIMainMenu;
            case UI.WinScreen: return UIWinLevel;
            case UI.LoseScreen: return UILoseLevel;
            case UI.InGame: return UIInGame;
            case UI.PreDeathScreen: return UIPreDeathScreen;
        }
        return null;
    }

    public void OnPlayButtonPressed()
    {
        DisplayUi(UI.InGame);
        GameManager.instance.SetUpKnife();
        GameManager.instance.IsGameInProgress = true;
    }

    public void OnNextLevelButtonPressed()
    {
        GameManager.instance._levelManager.SetUpNextLevel();
        DisplayUi(UI.InGame);
        GameManager.instance.SetUpKnifeAndTarget(true);
        GameManager.instance.IsGameInProgress = true;
    }

    public void OnRestartButtonPressed()
    {
        // Every third restart in a row shows an ad and resets the count: counts 1 and 2 pass, and
        // 3 triggers it.
        DeathInARow++;
        if (DeathInARow > 2)
        {
            GameManager.instance.ShowAdAppodeal();
            DeathInARow = 0;
        }
        DisplayUi(UI.InGame);
        GameManager.instance.SetUpKnifeAndTarget(true);
        GameManager.instance.IsGameInProgress = true;
    }
}
