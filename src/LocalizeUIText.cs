using UnityEngine;
using UnityEngine.UI;

namespace CustomPackages.Localizator
{
    /// <summary>
    /// Shows the string of KeyText in the system's language (Russian or else English) on the Text
    /// beside it, read from Resources/Localization: one line a key, "key;English;Russian".
    /// </summary>
    public class LocalizeUIText : MonoBehaviour
    {
        public string KeyText;

        public void Init()
        {
            int column = Application.systemLanguage == SystemLanguage.Russian ? 2 : 1;
            foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
            {
                string[] cells = line.Trim().Split(';');
                if (cells[0] == KeyText)
                {
                    GetComponent<Text>().text = cells[column];
                }
            }
        }
    }
}
