/*
 * Cycles the game between a paused preparation phase and a running wave. AnnounceNextWave stops
 * building, closes every stat display, disables tower selection, swaps to the wave UI and freezes
 * time. StartNextWave increments the wave count, restores the tower UI and normal time, and starts
 * RunWave. RunWave waits for the spawner and the configured gap, then announces the next wave
 * again.
 */
using System.Collections;
using UnityEngine;

public class WaveScheduler : MonoBehaviour
{
    [SerializeField]                private WaveSpawner spawner;
    [SerializeField]                private WaveModificationData modificationData;
    
    public static WaveScheduler Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // Reset runs in Awake, ahead of any Start, so counters reading Data in their Start see the
        // reset values.
        modificationData.Reset();
    }

    private void Start()
    {
        // The prep for the first wave comes at load.
        AnnounceNextWave();
    }

    public void AnnounceNextWave()
    {
        BuildingControl.Instance.StopBuildingPlacement();
        TowerStat.Instance.StopDisplay(TowerStat.DisplayState.All);
        TowerSelection.Instance.enabled = false;
        GameUI.Instance.HideTowerUi();

        GameUI.Instance.ShowWaveUi();

        // Freeze game while in wave selection prep
        Time.timeScale = 0;
        // Previews the wave that StartNextWave will run next, WaveCount + 1. For example, with a
        // count of 0 it shows the counts for wave 1.
        EnemyMod.Instance.UpdateBaseValues(GameState.Instance.WaveCount + 1);
    }

    public void StartNextWave()
    {
        GameState.Instance.WaveCount += 1;

        GameUI.Instance.HideWaveUi();
        GameUI.Instance.ShowTowerUi();
        TowerSelection.Instance.enabled = true;

        Time.timeScale = 1;
        // RunWave announces the next wave itself, so each StartNextWave starts one cycle.
        StartCoroutine(RunWave());
    }

    private IEnumerator RunWave()
    {
        yield return spawner.LaunchWave(GameState.Instance.WaveCount, modificationData);
        // WaitForSeconds uses scaled time, which is back at 1 here, so the gap passes normally.
        yield return new WaitForSeconds(modificationData.TimeBetweenWaves);
        this.AnnounceNextWave();
    }
}
