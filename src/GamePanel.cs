/*
 * Opening the in-game panel resumes time, enables the first-person controller and locks and hides
 * the cursor. Closing it undoes each of these.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class GamePanel : Panel {

    [SerializeField]
    private FirstPersonController player;

    public override void OpenPanel()
    {
        base.OpenPanel();

        Time.timeScale = 1;

        player.enabled = true;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

        player.enabled = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Time runs at one hundred-thousandth speed rather than stopping fully.
        Time.timeScale = 0.00001f;

    }

}
