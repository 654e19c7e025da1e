using UnityEngine.InputSystem;

/// <summary>
/// The project's input actions, as the Input System generates them from its action asset; each instance
/// holds its own actions.
/// </summary>
public class InputActions
{
    public BuildingActions Building { get; } = new BuildingActions();

    public void Enable()
    {
        Building.Enable();
    }

    public void Disable()
    {
        Building.Disable();
    }

    public class BuildingActions
    {
        public InputAction Place { get; } = new InputAction("Place", InputActionType.Button, "<Mouse>/leftButton");
        public InputAction Cancel { get; } = new InputAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
        public InputAction MousePosition { get; } = new InputAction("MousePosition", InputActionType.Value, "<Mouse>/position");
        public InputAction MouseWheel { get; } = new InputAction("MouseWheel", InputActionType.Value, "<Mouse>/scroll/y");

        public void Enable()
        {
            Place.Enable();
            Cancel.Enable();
            MousePosition.Enable();
            MouseWheel.Enable();
        }

        public void Disable()
        {
            Place.Disable();
            Cancel.Disable();
            MousePosition.Disable();
            MouseWheel.Disable();
        }
    }
}
