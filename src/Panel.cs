using UnityEngine;

/// <summary>
/// A screen of the UI; opening and closing it shows and hides its object.
/// </summary>
public class Panel : MonoBehaviour
{
    public virtual void OpenPanel()
    {
        gameObject.SetActive(true);
    }

    public virtual void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
