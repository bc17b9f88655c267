/*
 * Drives the game through a host by typed commands and checks the status line, scene objects and
 * PlayerPrefs against the rules of each mode. Play restarts the host in a mode and Run feeds it
 * commands, keeping the status text returned by the last one. KillWave builds on Run to end a wave
 * at once. Every test shares static state (Host, Engine, Scenes, PlayerPrefs, ScorePlayer), so
 * parallel runs are turned off and each test starts from a fresh host and an empty prefs folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameController;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes with typed commands and checks what the game shows and keeps.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test gets its own temporary prefs folder and
    /// English as the system language.
    /// </summary>
    public GameTests()
    {
        Host.Start(GameModes.Survival);
        PlayerPrefs.Folder = Directory.CreateTempSubdirectory().FullName;
        Application.systemLanguage = SystemLanguage.English;
    }

    /// <summary>
    /// Restarts the game in the given mode, then plays the commands in order.
    /// </summary>
    private static string Play(GameModes mode, params string[] commands)
    {
        Host.Start(mode);
        return Run(commands);
    }

    /// <summary>
    /// With no commands the current status is returned unchanged; otherwise only the status after
    /// the last command is kept.
    /// </summary>
    private static string Run(params string[] commands)
    {
        string status = Host.Status();
        foreach (string command in commands)
        {
            status = Host.Run(command);
        }
        return status;
    }

    /// <summary>
    /// Waits first, then deals 1000 Candy damage to every live enemy. ToList takes the enemy set
    /// once, before any of them is hit. The closing wait lets the game react before the status is
    /// read.
    /// </summary>
    private static string KillWave()
    {
        Run("wait 35");
        Engine.Live<Enemy>().ToList().ForEach(enemy => enemy.SetDamage(1000, WeaponType.Candy));
        return Run("wait");
    }

    [Theory]
    [InlineData(GameModes.History)]
    [InlineData(GameModes.Survival)]
    [InlineData(GameModes.Gift_Delivery)]
    public void EachModeStartsWithFullHealthCandyAndGamePanel(GameModes mode)
    {
        // Status fields run in a fixed order, so a prefix check covers health, armour, weapon,
        // ammo, grenades, score, panel, time scale and cursor.
        Assert.StartsWith("health bar 200 | armour 100 | weapon 1 | ammo 5/30/3 | grenades 0 | score 0 | panel Game | time 1 | cursor Locked", Play(mode));
        // The gift label shows only in Gift_Delivery.
        Assert.Equal(mode == GameModes.Gift_Delivery, Scenes.GiftLabel.gameObject.activeSelf);
    }

    [Fact]
    public void KeysAndThrottledWheelSwitchWeaponsWithWrapAround()
    {
        Play(GameModes.Survival, "3");
        Assert.True(Scenes.Player.switchWeaponSource.isPlaying);
        Assert.True(Scenes.Guns[2].gameObject.activeSelf && Scenes.Labels[1].gameObject.activeSelf);
        Assert.False(Scenes.Guns[0].gameObject.activeSelf);
        Assert.Equal("Candy off", Scenes.Icons[0].sprite.name);
        Assert.Equal("MachineGun on", Scenes.Icons[2].sprite.name);
        // From weapon 3, the second wheel step falls inside the throttle and is ignored, giving 4
        // rather than 5.
        Assert.Contains("weapon 4 ", Run("wheel up", "wheel up"));
        // Once the throttle has passed, wheel up from 4 wraps round to 1, and wheel down then
        // wraps back to 4.
        Assert.Contains("weapon 1 ", Run("wait 26", "wheel up"));
        Assert.Contains("weapon 4 ", Run("wait 26", "wheel down"));
        Assert.False(Scenes.Labels[1].gameObject.activeSelf);
    }

    [Fact]
    public void CandyHitsInReachForeverAndSpendsNothing()
    {
        // Clicking the candy at an enemy that has come within reach scores 10.
        Assert.Contains("score 10 ", Play(GameModes.Survival, "wait 150", "click", "wait 3"));
        Assert.True(Scenes.Guns[0].shotAudio.isPlaying);
        Run("wait 30");
        Assert.False(Scenes.Guns[0].shotAudio.isPlaying);
        // The candy fires again later with no reload, and its bullet count stays 0.
        Run("click", "wait");
        Assert.True(Scenes.Guns[0].shotAudio.isPlaying);
        Assert.Equal(0, Scenes.Guns[0].CurrWeaponData.BulletCount);
    }

    [Theory]
    [InlineData("2", 60, "score 10 ", "ammo 4/30/3 ")]
    [InlineData("3", 15, "score 10 ", "ammo 5/29/3 ")]
    [InlineData("4", 150, "score 30 ", "ammo 5/30/2 ")]
    public void GunsKillSpendingOneRoundForOneAttackAtATime(string key, int frames, string score, string ammo)
    {
        // Two quick clicks fire once. Key "2" turns 5/30/3 into 4/30/3, key "3" turns it into
        // 5/29/3 and key "4" turns it into 5/30/2; each kills for the given score.
        string status = Play(GameModes.Survival, "wait " + frames, key, "click", "click", "wait 10");
        Assert.Contains(score, status);
        Assert.Contains(ammo, status);
    }

    [Fact]
    public void EmptyGunDoesNothing()
    {
        Host.Start(GameModes.Survival);
        // The second gun's magazine is emptied before it is selected, so the click must fire no
        // pellets.
        Scenes.Guns[1].CurrWeaponData.BulletCount = 0;
        Assert.Contains("ammo 0/30/3 ", Run("wait 60", "2", "click", "wait 5"));
        Assert.DoesNotContain(Engine.objects, o => o.name == "Shotgun pellets");
    }

    [Fact]
    public void GrenadeNeedsAmmoThenFliesFromAboveAndBlowsUpEnemies()
    {
        // The first G has no grenades to throw.
        Play(GameModes.Survival, "G", "wait");
        Assert.DoesNotContain(Engine.objects, o => o.name == "Grenade");
        // Walking back and forth collects one grenade without scoring.
        Assert.Contains("grenades 1 | score 0 ", Run("hold Vertical -1 25", "hold Vertical 1 25", "G"));
        // The grenade starts about 2 units up; the check is precise to one decimal place.
        Assert.Equal(2, Engine.objects.Single(o => o.name == "Grenade").transform.position.y, 1);
        Assert.Contains("score 30 ", Run("wait 40"));
    }

    [Fact]
    public void PickupsRestoreAndAddTheirAmountsThenComeBack()
    {
        Host.Start(GameModes.Survival);
        // Damage of 150 empties the armour and lowers health. Walking over the pickups then
        // refills both and raises ammo from 5/30/3 to 10/60/5 and grenades to 2.
        Scenes.Player.SetDamage(150, "test");
        string status = Run("hold Vertical -1 180");
        Assert.StartsWith("health bar 200 | armour 100 | weapon 1 | ammo 10/60/5 | grenades 2 ", status);
        Assert.Equal("ammo", Scenes.Player.addItemSource.clip.name);
        Assert.DoesNotContain(Engine.objects, o => o.tag == HEALTH_BOX);
        // The used health box comes back after the wait.
        Run("wait 260");
        Assert.Contains(Engine.objects, o => o.tag == HEALTH_BOX);
    }

    [Fact]
    public void EnemiesHitArmourThenHealthUntilTheGameIsLost()
    {
        // Enemy hits lower the armour from 100 to 60 while the health bar stays at 200.
        Assert.StartsWith("health bar 200 | armour 60 ", Play(GameModes.Survival, "wait 150"));
        Assert.StartsWith("hurt", Scenes.Player.damageSource.clip.name);
        Assert.Contains("panel EndGame ", Run("wait 300"));
        Assert.Equal("last hurt", Scenes.Player.damageSource.clip.name);
    }

    [Fact]
    public void DamageRulesArmourFirstCappedHealthAndBlink()
    {
        Host.Start(GameModes.Survival);
        Player player = Scenes.Player;
        // With 10 armour, 30 damage removes the 10 armour and 20 health, so health falls from 100
        // to 80 and the bar, which shows twice the health, reads 160.
        player.Armor = 10;
        player.SetDamage(30, "test");
        Assert.StartsWith("health bar 160 | armour 0 ", Host.Status());
        // Health is capped at 100.
        player.Health = 150;
        Assert.Equal(100, player.Health);
        Assert.StartsWith("health bar 200 ", Host.Status());
        // At low health the blink overlay fades, and at 30 health it is fully visible again.
        player.Health = 20;
        Run("wait 10");
        Assert.NotEqual(1, Scenes.HealthBlink.alpha);
        player.Health = 30;
        Assert.Equal(1, Scenes.HealthBlink.alpha);
    }

    [Fact]
    public void WavesEndWhenAllEnemiesDieAndTheStoryIsWonAfterItsLast()
    {
        // The status after the kill is appended to the start status, and the check finds score 30
        // and wave 1 after the first wave.
        Assert.Contains("score 30 | panel Game | time 1 | cursor Locked | wave 1 ", Play(GameModes.Survival) + KillWave());
        // After the wait, the next wave brings 3 enemies.
        Assert.Contains("enemies 3", Run("wait 25"));
        Assert.Contains("wave 2 ", KillWave());
        // In History the second cleared wave wins the game. The ending is stored in prefs and the
        // story save is removed.
        Host.Start(GameModes.History);
        KillWave();
        Assert.Contains("panel EndGame ", KillWave());
        Assert.Equal("Victory!", Scenes.EndText.text);
        Assert.Equal("win", Scenes.EndSound.clip.name);
        Assert.Equal(1, PlayerPrefs.GetInt(END_HISTORY_GAME, 0));
        Assert.False(PlayerPrefs.HasKey(SAVE_HISTORY));
        // Restarting resets the score to 0 and the wave to 0.
        Assert.Contains("score 0 | panel Game | time 1 | cursor Locked | wave 0 ", Run("press OnRestartBtnClick"));
    }

    [Fact]
    public void WaveAchievementsForLowHealthNoDamageAndOneWeapon()
    {
        // Killing with the machine gun only, without taking damage, earns Untouchable and
        // MachineGun.
        Play(GameModes.Survival, "wait 15", "3", "click", "wait 5");
        KillWave();
        Assert.Equal(1, PlayerPrefs.GetInt("Untouchable", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("MachineGun", 0));
        Assert.False(PlayerPrefs.HasKey("SlipperyGuy"));
        PlayerPrefs.DeleteKey("Untouchable");
        // 195 damage takes all 100 armour and 95 health, leaving 5, which earns SlipperyGuy but
        // not Untouchable.
        Scenes.Player.SetDamage(195, "test");
        KillWave();
        Assert.Equal(1, PlayerPrefs.GetInt("SlipperyGuy", 0));
        Assert.False(PlayerPrefs.HasKey("Untouchable"));
        KillWave();
        Assert.Equal(1, PlayerPrefs.GetInt("Untouchable", 0));
        // Candy is never stored, even though KillWave deals its damage as Candy.
        Assert.False(PlayerPrefs.HasKey("Candy"));
    }

    [Fact]
    public void OneGiftAtATimeIsCarriedToTheTree()
    {
        // Walking left picks up the first gift and hides it; four enemies are present at this
        // point.
        Assert.EndsWith("enemies 4 | gifts 0 | gift", Play(GameModes.Gift_Delivery, "hold Horizontal -1 25"));
        GameObject[] gifts = Engine.objects.Where(o => o.tag == GIFT).ToArray();
        Assert.False(gifts[0].activeSelf);
        Run("hold Horizontal -1 30");
        // The next gift shows only once the first has left the scene.
        Assert.True(gifts[1].activeSelf);
        // Carrying the gift right to the tree scores 50.
        Assert.Contains("score 50 ", Run("hold Horizontal 1 95"));
        Assert.EndsWith("gifts 1 | no gift", Host.Status());
        // After a restart, the gift count still reads 1.
        Run("Escape", "press OnRestartBtnClick", "hold Horizontal -1 25", "hold Horizontal 1 70");
        Assert.EndsWith("gifts 1 | no gift", Host.Status());
    }

    [Fact]
    public void StoryIsSavedWhenLeftAliveAndRestored()
    {
        Host.Start(GameModes.History);
        KillWave();
        // Going back to the menu while alive in History ends the host and saves the weapon,
        // grenades, score, wave and position.
        Run("3", "hold Vertical -1 25", "hold Vertical 1 10", "Escape", "press OnBackToMenuBtnClick", "press OnMenuBtnClick");
        Assert.True(Host.Ended);
        PlayerData save = JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(SAVE_HISTORY, null));
        Assert.Equal(2, save.GrenadeCount);
        Assert.Equal(5, save.AllWeaponData.Count);
        // The next History game starts from the saved state rather than from the defaults.
        Assert.StartsWith("health bar 200 | armour 100 | weapon 3 | ammo 5/30/3 | grenades 2 | score 30 | panel Game | time 1 | cursor Locked | wave 1 ", Play(GameModes.History));
        Assert.Equal(-1.5f, Scenes.Player.transform.position.z, 1);
    }

    [Theory]
    [InlineData("press OnRestartBtnClick")]
    [InlineData("die")]
    public void StoryIsNotSavedAfterARestartOrADeath(string end)
    {
        // After a restart or a death the story is not saved, so the next History game starts again
        // with weapon 1.
        Play(GameModes.History, "3", "Escape");
        if (end == "die")
        {
            Scenes.Player.SetDamage(200, "test");
        }
        Run(end == "die" ? "press OnQuitMenuBtnClick" : end);
        Assert.Contains("weapon 1 ", Play(GameModes.History));
    }

    [Theory]
    [InlineData(GameModes.Survival, SURV_LEADERBOARD_NAME, SystemLanguage.English, "You lost")]
    [InlineData(GameModes.Gift_Delivery, GIFT_LEADERBOARD_NAME, SystemLanguage.Russian, "Вы проиграли")]
    public void LostGameShowsLocalizedTextScoreAndPostsToTheModesBoard(GameModes mode, string board, SystemLanguage language, string text)
    {
        // The language is set before the game starts and picks the end text.
        Application.systemLanguage = language;
        Host.Start(mode);
        // The score is set directly so that it can be checked on the end panel and on the mode's
        // leaderboard.
        ScorePlayer = 40;
        Scenes.Player.SetDamage(200, "test");
        Assert.EndsWith("end: " + text + ", score 40", Host.Status());
        Assert.Equal("lose", Scenes.EndSound.clip.name);
        Assert.Equal(40, PlayerPrefs.GetInt("Leaderboard " + board, 0));
        Assert.Contains("panel Game ", Run("press OnRestartBtnClick"));
        Scenes.Player.SetDamage(200, "test");
        Run("press OnQuitMenuBtnClick");
        Assert.True(Host.Ended);
    }

    [Fact]
    public void EscapeAndPauseButtonsStepBetweenPanels()
    {
        // Pausing drops the time scale to 1E-05 and frees the cursor.
        Assert.Contains("panel Pause | time 1E-05 | cursor None", Play(GameModes.Survival, "Escape"));
        Assert.False(Scenes.Panels[0].gameObject.activeSelf);
        Assert.Contains("panel Game | time 1 | cursor Locked", Run("press OnBackToGameBtnClick"));
        Assert.Contains("panel SettingPanel ", Run("Escape", "press OnSettingBtnClick"));
        Assert.Contains("panel ExitPanel ", Run("Escape", "press OnQuitGameBtnClick"));
        // A second Escape from the pause panel goes back to the game.
        Assert.Contains("panel Game ", Run("Escape", "Escape"));
        Assert.Contains("panel GoMenu ", Run("Escape", "press OnBackToMenuBtnClick"));
        Run("press OnMenuBtnClick");
        Assert.True(Host.Ended);
    }
}
