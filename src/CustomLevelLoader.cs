using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by name, first setting time back to normal when asked.
/// </summary>
public static class CustomLevelLoader
{
    public static void LoadSceneByName(string sceneName, bool resetTime)
    {
        if (resetTime)
        {
            Time.timeScale = 1;
        }
        SceneManager.LoadScene(sceneName);
    }
}
