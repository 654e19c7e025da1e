/*
 * Drives the tower stats panel, which shows either a TowerData being built or a placed Tower. Each
 * Show method records in displayState which kind is showing, then sets the title, fills the stat
 * grid and replaces the icon. StopDisplay hides the panel only when asked to close that kind or
 * All.
 */
using TMPro;
using UnityEngine;

public class TowerStat : MonoBehaviour
{
    [SerializeField] private TowerStatGrid statGrid;
    [SerializeField] private GameObject panel;
    [SerializeField] private RectTransform iconPanel;
    [SerializeField] private TextMeshProUGUI title;

    private DisplayState displayState;

    /// <summary>
    /// The bit values let All cover Data and Instance. StopDisplay still compares for equality
    /// rather than testing bits.
    /// </summary>
    public enum DisplayState { None = 0b00, Data = 0b01, Instance = 0b10, All = 0b11 }

    public static TowerStat Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ShowDisplayBuilding(TowerData data)
    {
        displayState = DisplayState.Data;
        title.text = data.Name + " errichten";
        panel.SetActive(true);
        statGrid.DisplayData(data);
        ClearIcon();
        if (data.Icon != null)
        {
            Instantiate(data.Icon, iconPanel);
        }
    }

    public void ShowDisplayInstance(Tower tower)
    {
        displayState = DisplayState.Instance;
        title.text = tower.Data.Name ?? "";
        panel.SetActive(true);
        statGrid.DisplayInstance(tower);
        ClearIcon();
        if (tower.Data.Icon != null)
        {
            Instantiate(tower.Data.Icon, iconPanel);
        }

    }

    private void ClearIcon()
    {
        // Loops backward over children. Destroy is deferred, so old icons vanish at frame end
        // while the newly added icon stays.
        for(int i = iconPanel.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(iconPanel.transform.GetChild(i).gameObject);
        }
    }

    public void StopDisplay(DisplayState toClose)
    {
        // Example: while a building preview shows Data, StopDisplay(Instance) from TowerSelection
        // returns here and the panel stays open.
        if (toClose != DisplayState.All && toClose != displayState) return;
        if (panel != null)
        {
            panel.SetActive(false);
        }
        displayState = DisplayState.None;
    }
}
