// Stand-in for the Input System package (com.unity.inputsystem): actions bound to one control path each, fed by Headless.Host.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
	public enum InputActionType { Value, Button, PassThrough }

	public class InputAction
	{
		internal static readonly Dictionary<string, object> controls = new();
		internal static readonly List<InputAction> enabledActions = new();

		private readonly InputActionType type;
		private readonly string binding;

		public string name { get; }
		public bool enabled => enabledActions.Contains(this);

		public event Action<CallbackContext> performed;

		public InputAction(string name = null, InputActionType type = default, string binding = null)
		{
			this.name = name;
			this.type = type;
			this.binding = binding;
		}

		public void Enable()
		{
			if (!enabled)
				enabledActions.Add(this);
		}

		public void Disable() => enabledActions.Remove(this);

		/// <summary>
		/// The bound control's current value while enabled, else the default.
		/// </summary>
		public TValue ReadValue<TValue>() where TValue : struct =>
			enabled && controls.TryGetValue(binding, out object value) && value is TValue v ? v : default;

		/// <summary>
		/// Sets a control; every enabled button action bound to it is performed when it goes down.
		/// </summary>
		internal static void Set(string path, object value)
		{
			bool wasDown = controls.TryGetValue(path, out object old) && old is float f && f >= 0.5f;
			controls[path] = value;
			if (wasDown || !(value is float now && now >= 0.5f))
				return;
			foreach (InputAction action in enabledActions.ToArray())
				if (action.enabled && action.type == InputActionType.Button && action.binding == path)
				{
					try { action.performed?.Invoke(default); }
					catch (Exception e) { Console.WriteLine(e); }
				}
		}

		public struct CallbackContext { }
	}
}
