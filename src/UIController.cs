using UnityEngine;

/// <summary>
/// Holds the scene's panels, keeps one of them open and steps between them with Escape.
/// </summary>
public class UIController : MonoBehaviour
{
    public enum TypePanels
    {
        Game,
        Pause,
        SettingPanel,
        GoMenu,
        ExitPanel,
        EndGame
    }

    private static UIController instance;
    private static TypePanels currentState;

    /// <summary>
    /// One panel for each TypePanels value, in the enum's order.
    /// </summary>
    [SerializeField]
    private Panel[] panels;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SetCurPanelState(TypePanels.Game);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (currentState)
            {
                case TypePanels.Game:
                    SetCurPanelState(TypePanels.Pause);
                    break;
                case TypePanels.Pause:
                    SetCurPanelState(TypePanels.Game);
                    break;
                case TypePanels.EndGame:
                    break;
                default:
                    SetCurPanelState(TypePanels.Pause);
                    break;
            }
        }
    }

    public static void SetCurPanelState(TypePanels type)
    {
        instance.panels[(int)currentState].ClosePanel();
        currentState = type;
        instance.panels[(int)currentState].OpenPanel();
    }

    public static TypePanels GetCurrentState()
    {
        return currentState;
    }
}
