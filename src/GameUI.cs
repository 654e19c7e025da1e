/*
 * Holds a static Instance and switches two UI roots, the wave UI and the tower UI, on or off.
 * WaveScheduler swaps between them when a wave is announced and when it starts.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public static GameUI Instance { get; set; }

    [SerializeField] private GameObject WaveUi;
    [SerializeField] private GameObject TowerUi;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowWaveUi()
    {
        WaveUi.SetActive(true);
    }

    public void HideWaveUi()
    {
        WaveUi.SetActive(false);
    }

    public void ShowTowerUi()
    {
        TowerUi.SetActive(true);
    }

    public void HideTowerUi()
    {
        TowerUi.SetActive(false);
    }
}
