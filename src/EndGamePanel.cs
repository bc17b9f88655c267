/*
 * Fills the end-of-game panel from the static GameController state when it opens. It picks the win
 * or lose icon, localization key and sound, and shows the score. It then posts the score to a
 * leaderboard. A won story run also clears its saved progress and marks the story finished. The
 * two buttons reload either the current scene or the "Menu" scene through CustomLevelLoader.
 */
using UnityEngine;
using UnityEngine.UI;
using CustomPackages.Localizator;
using UnityEngine.SceneManagement;

public class EndGamePanel : Panel
{
    public override void OpenPanel()
    {
        endGameIcon.sprite = GameController.IsWin ? winSprite : loseSprite;
        endGameText.KeyText = GameController.IsWin ? "victory" : "Losse";
        // KeyText is assigned before Init so that the call sees the key just chosen.
        endGameText.Init();
        scoreText.text = GameController.ScorePlayer.ToString();

        // Winning story mode deletes its save and wave keys, marks the story as finished and keeps
        // Player.OnDestroy from saving the finished run.
        if (GameController.IsWin)
        {
            if (GameController.currentGameMode == GameController.GameModes.History)
            {
                PlayerPrefsHelper.DeleteKey(GameController.LAST_WAVE);
                PlayerPrefsHelper.DeleteKey(GameController.SAVE_HISTORY);
                PlayerPrefsHelper.SetBool(GameController.END_HISTORY_GAME, true);
                Player.RestartGame = true;
            }            
            this.EndGameSound.clip = this.WinAudioClip;
        }
        else
        {
            this.EndGameSound.clip = this.LoseAudioClip;
        }

        this.EndGameSound.Play();
        // Gift delivery posts its score to the gift leaderboard, the other modes to the survival one.
        LeaderboardHandler.SendScore(GameController.currentGameMode == GameController.GameModes.Gift_Delivery ? GameController.GIFT_LEADERBOARD_NAME : GameController.SURV_LEADERBOARD_NAME, GameController.ScorePlayer);
        // The base panel is opened only after the icon, text, score and sound have been set.
        base.OpenPanel();
    }

    public void OnRestartBtnClick()
    {
        // Reloads the active scene by its own name. This does not set Player.RestartGame itself;
        // after a won story, OpenPanel has already set it.
        CustomLevelLoader.LoadSceneByName(SceneManager.GetActiveScene().name, true);
    }

    public void OnQuitMenuBtnClick()
    {
        CustomLevelLoader.LoadSceneByName("Menu", true);
    }


    #region Reference

    [SerializeField]
    private Image endGameIcon;
    [SerializeField]
    private Sprite winSprite;
    [SerializeField]
    private Sprite loseSprite;
    [SerializeField]
    private LocalizeUIText endGameText;
    [SerializeField]
    private Text scoreText;

    /// <summary>
    /// Assigned in the inspector. The clip is chosen in OpenPanel before Play is called.
    /// </summary>
    public AudioSource EndGameSound;
    public AudioClip LoseAudioClip;
    public AudioClip WinAudioClip;

    #endregion
}
