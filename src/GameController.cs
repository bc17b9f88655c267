/*
 * Holds static game state that is shared between scripts and kept across scene loads: the current
 * mode, the win flag, the damage flag and the score. It also holds the string constants used as
 * collider tags, PlayerPrefs keys and leaderboard names.
 */
using UnityEngine;

public static class GameController {
    public enum GameModes
    {
        History,
        Gift_Delivery,
        Survival
    }

    public enum WeaponType
    {
        Candy,
        Shotugn,
        Machinegun,
        RocketLauncer,
        Grenade
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads. Player reads it in Awake and Start to
    /// choose the gift objects and the story save path.
    /// </summary>
    public static GameModes currentGameMode;
    public static bool IsWin = false;
    /// <summary>
    /// Set by any damage; Player.Start and the end of each wave reset it to false.
    /// </summary>
    public static bool TakingDamage;
    /// <summary>
    /// Tags that Player.OnTriggerEnter compares with the tag of the collider it touched.
    /// </summary>
    public const string HEALTH_BOX = "HealthBox";
    public const string ARMOR_BOX = "ArmorBox";
    public const string GRENADE_AMMO = "GrenadeAmmo";
    public const string SHOTGUN_AMMO = "ShotgunAmmo";
    public const string MACHINE_GUN_AMMO = "MachineGunAmmo";
    public const string RPG_AMMO = "RPGAmmo";
    public const string SNOW_BULLET = "SnowBullet";
    public const string GIFT = "Gift";
    public const string FIR_TREE = "FirTree";
    public const string STANDART_GAME = "Game";
    public const string GIFT_GAME = "Game2";
    /// <summary>
    /// PlayerPrefs keys for the story save JSON, the last wave and the finished-story flag.
    /// </summary>
    public const string SAVE_HISTORY = "SaveHistory";
    public const string LAST_WAVE = "LastWave";
    public const string END_HISTORY_GAME = "EndHistoryGame";
    public const string SURV_MAX_SCORE = "SurvMaxScore";
    public const string GIFT_MAX_SCORE = "GiftMaxScore";
    public const string SURV_LEADERBOARD_NAME = "Operation Snowman";
    public const string GIFT_LEADERBOARD_NAME = "Operation Snowman gift";
    /// <summary>
    /// Points added to ScorePlayer for each gift delivered to a fir tree.
    /// </summary>
    public const int GIFT_SCORE = 50;
    public static int ScorePlayer;
}
