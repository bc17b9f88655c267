/*
 * A panel whose one button loads the "Menu" scene through CustomLevelLoader.
 */
using UnityEngine;

public class ExitForMenuPanel : Panel {

    public void OnMenuBtnClick()
    {
        CustomLevelLoader.LoadSceneByName("Menu", true);
    }
    
}
