/*
 * Lets the player place a tower onto a grid. Starting placement enables this component and the
 * grid preview, and the input actions then either build at the previewed spot or cancel. While
 * placing, tower selection is locked and the tower's stats are shown; stopping placement restores
 * both. Disabling the component by any route also ends placement.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class BuildingControl : MonoBehaviour
{
    [SerializeField]
    private BuildingGridDetector buildingGrid;

    private TowerData CurrentTowerPrefab;

    public static BuildingControl Instance { get; private set; }  = null;

    private InputActions inputs;
    private void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently woken instance is the
        // one reached through it.
        Instance = this;
        inputs = new InputActions();
        // These handlers fire only while the input actions are enabled, which OnEnable and
        // OnDisable tie to this component's enabled state.
        inputs.Building.Place.performed += _ => TryBuilding();
        inputs.Building.Cancel.performed += _ => Cancel();
    }

    public void Cancel()
    {
        StopBuildingPlacement();
        // Disabling triggers OnDisable, which turns off the input actions and calls
        // StopBuildingPlacement again.
        enabled = false;
    }
    private void OnEnable()
    {
        inputs.Enable();
    }

    private void OnDisable()
    {
        inputs.Disable();
        StopBuildingPlacement();
    }

    

    public void StartBuildingPlacement(TowerData towerPrefab)
    {
        GameState.Instance.DisableTowerSelection();
        // Enabling triggers OnEnable, which turns on the Place and Cancel inputs.
        enabled = true;
        CurrentTowerPrefab = towerPrefab;
        buildingGrid.SwitchPreview(towerPrefab.CreateTowerModel(true, null));
        buildingGrid.enabled = true;
        TowerStat.Instance.ShowDisplayBuilding(towerPrefab);
    }
    public void StopBuildingPlacement()
    {
        buildingGrid.enabled = false;
        TowerStat.Instance.StopDisplay(TowerStat.DisplayState.Data);
        GameState.Instance.EnableTowerSelection();
    }

    public bool TryBuilding()
    {
        // Failed checks return false with no money spent; for example, with 50 money and a price
        // of 80 the check below rejects the build.
        if (!buildingGrid.enabled || !buildingGrid.IsValidBuildingPlacement)
            return false;
        if (GameState.Instance.Money < CurrentTowerPrefab.Price)
            return false;
        if (EventSystem.current.IsPointerOverGameObject())
            return false;
        Vector3 position = buildingGrid.CurrentBuildingPlacementPosition;
        CurrentTowerPrefab.CreateTowerObject(position);
        // Only the preview stops here; the grid stays enabled, so another tower can still be
        // placed.
        buildingGrid.StopPreviewDisplay();
        GameState.Instance.Money -= CurrentTowerPrefab.Price;
        return true;
    }
}
