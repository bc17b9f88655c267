using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's achievements by key.
/// </summary>
public class AchievmentController : MonoBehaviour
{
    public static AchievmentController Instanse;

    [SerializeField]
    private List<Achievment> achievments = new List<Achievment>();

    public Achievment this[string key]
    {
        get { return achievments.Find(achievment => achievment.Key == key); }
    }

    private void Awake()
    {
        Instanse = this;
    }
}

/// <summary>
/// An achievement whose value is kept in PlayerPrefs under its key, so that it lasts.
/// </summary>
[System.Serializable]
public class Achievment
{
    public string Key;

    public void SetValue(int value)
    {
        PlayerPrefsHelper.SetInt(Key, value);
        Debug.Log("Achievement " + Key + ": " + value);
    }
}
