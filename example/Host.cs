using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's host: loads a mode's scene, turns typed commands into the player's input, runs the
/// frames and reads back what the screen shows.
/// </summary>
public static class Host
{
    public static bool Ended;

    /// <summary>
    /// Passes through the menu, where the mode is chosen, then loads the mode's scene.
    /// </summary>
    public static void Start(GameController.GameModes mode)
    {
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene("Menu");
        Engine.Step();
        Ended = false;
        GameController.currentGameMode = mode;
        SceneManager.LoadScene(mode == GameController.GameModes.Gift_Delivery ? GameController.GIFT_GAME : GameController.STANDART_GAME);
        Engine.Step();
    }

    /// <summary>
    /// Commands: 1, 2, 3, 4, G, Escape; click; wheel up|down; hold AXIS VALUE FRAMES (Horizontal, Vertical, Mouse X); press HANDLER
    /// (a button of the open panel); wait FRAMES. A frame is 0.02 s of game time.
    /// </summary>
    public static string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.FirstOrDefault() ?? "wait";
        int frames = 1;
        float value = 0;
        Action input = () => { };
        KeyCode key;

        if (Enum.TryParse(char.IsDigit(verb[0]) ? "Alpha" + verb : verb, out key) && words.Length == 1)
        {
            input = () => Input.keysDown.Add(key);
        }
        else if (verb == "click" && words.Length == 1)
        {
            input = () => Input.leftButtonDown = true;
        }
        else if (verb == "wheel" && words.Length == 2 && (words[1] == "up" || words[1] == "down"))
        {
            input = () => Input.axes["Mouse ScrollWheel"] = words[1] == "up" ? 0.1f : -0.1f;
        }
        else if (verb == "hold" && words.Length >= 4 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out value) && int.TryParse(words[words.Length - 1], out frames))
        {
            string axis = string.Join(" ", words.Skip(1).Take(words.Length - 3));
            input = () => Input.axes[axis] = value;
        }
        else if (verb == "wait" && (words.Length <= 1 || words.Length == 2 && int.TryParse(words[1], out frames)))
        {
        }
        else if (verb == "press" && words.Length == 2)
        {
            Panel panel = Scenes.Panels[(int)UIController.GetCurrentState()];
            MethodInfo handler = panel.GetType().GetMethod(words[1]);
            if (handler == null)
            {
                return "no button " + words[1] + " on the " + UIController.GetCurrentState() + " panel";
            }
            handler.Invoke(panel, null);
        }
        else
        {
            return "unknown command: " + command;
        }

        for (int i = 0; i < frames && !Ended; i++)
        {
            input();
            Engine.Step();
        }
        return Status();
    }

    public static string Status()
    {
        if (Ended)
        {
            return "the menu is loaded: the run ends";
        }
        object wave = typeof(GeneratorEnemy).GetField("wave", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scenes.Generator);
        string status = string.Format(CultureInfo.InvariantCulture,
            "health bar {0:0} | armour {1:0} | weapon {2} | ammo {3} | grenades {4} | score {5} | panel {6} | time {7} | cursor {8} | wave {9} | enemies {10}",
            Scenes.HealthBar.rectTransform.sizeDelta.x, Scenes.ArmorSlider.value, Array.FindIndex(Scenes.Guns, gun => gun.gameObject.activeSelf) + 1,
            string.Join("/", Scenes.Labels.Take(3).Select(label => label.text)), Scenes.Labels[3].text, GameController.ScorePlayer,
            UIController.GetCurrentState(), Time.timeScale, Cursor.lockState, wave, Engine.objects.Count(o => o.tag == "Enemy"));
        if (Scenes.GiftLabel.gameObject.activeSelf)
        {
            status += " | gifts " + Scenes.GiftLabel.text + " | " + Scenes.GiftIcon.sprite.name;
        }
        if (UIController.GetCurrentState() == UIController.TypePanels.EndGame)
        {
            status += " | end: " + Scenes.EndText.text + ", score " + Scenes.EndScore.text;
        }
        return status;
    }
}
