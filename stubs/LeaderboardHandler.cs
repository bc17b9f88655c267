// Stand-in for the online leaderboard service: it keeps each board's best score in PlayerPrefs, so
// that it lasts, and logs what is sent.
using UnityEngine;

public static class LeaderboardHandler
{
    public static void SendScore(string board, int score)
    {
        Debug.Log("Leaderboard " + board + ": " + score);
        if (score > PlayerPrefs.GetInt("Leaderboard " + board, int.MinValue))
            PlayerPrefs.SetInt("Leaderboard " + board, score);
    }
}
