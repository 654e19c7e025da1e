/*
 * Lets the player pick a placed tower by clicking. The Place action raycasts from the mouse
 * position against the Building layer. A hit on a Tower shows its stats through TowerStat, and a
 * miss closes the instance display. Input listens only while the component is enabled, and
 * WaveScheduler disables it during wave preparation, which also runs Unselect.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TowerSelection : MonoBehaviour
{
    public static TowerSelection Instance { get; private set; }
    public Tower Selection { get; private set; }
    

    private InputActions inputs;
    private Camera camera;
    private LayerMask towerMask;

    private void Awake()
    {
        Instance = this;
        inputs = new InputActions();
        // Subscribed once in Awake. OnEnable and OnDisable then only turn the whole action set on
        // and off.
        inputs.Building.Place.performed += _ => TrySelectBuilding();
        camera = Camera.main;
        towerMask = LayerMask.GetMask("Building");
    }

    private void OnEnable()
    {
        inputs.Enable();
    }

    private void OnDisable()
    {
        inputs.Disable();
        // Unselect closes only an instance display, so a building preview showing TowerData stays
        // open.
        Unselect();
    }

    public void Select(Tower tower)
    {
        Selection = tower;
        TowerStat.Instance.ShowDisplayInstance(tower);
    }

    public void Unselect()
    {
        TowerStat.Instance.StopDisplay(TowerStat.DisplayState.Instance);
    }

    private void TrySelectBuilding()
    {
        // The ray reaches 1000 units and only tests colliders on the Building layer.
        if (!Physics.Raycast(
                camera.ScreenPointToRay(inputs.Building.MousePosition.ReadValue<Vector2>()),
                out RaycastHit hit,
                1000,
                towerMask.value
            ))
        {
            Unselect();
            return;
        }

        // A collider on the Building layer without a Tower component counts as a miss.
        if (!hit.collider.TryGetComponent(out Tower tower))
        {
            Unselect();
            return;
        }

        Select(tower);
    }
}
