/*
 * Button handlers for the pause menu. Most switch the UI panel state through UIController, while
 * restart reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePanel : Panel
{
    public void OnBackToGameBtnClick()
    {
        UIController.SetCurPanelState(UIController.TypePanels.Game);
    }

    public void OnSettingBtnClick()
    {
        UIController.SetCurPanelState(UIController.TypePanels.SettingPanel);
    }

    public void OnRestartBtnClick()
    {
        // Set before the reload so that Player.OnDestroy does not save the story run as the scene
        // unloads.
        Player.RestartGame = true;
        CustomLevelLoader.LoadSceneByName(SceneManager.GetActiveScene().name, true);
    }

    public void OnBackToMenuBtnClick()
    {
        UIController.SetCurPanelState(UIController.TypePanels.GoMenu);
    }

    public void OnQuitGameBtnClick()
    {
        UIController.SetCurPanelState(UIController.TypePanels.ExitPanel);
    }

}
