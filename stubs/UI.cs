// Stand-in for Unity UI (com.unity.ugui): the UI components the game touches, nothing drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour { }

	public class Button : Behaviour
	{
		public Graphic targetGraphic;
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class GridLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// Set by the host while it delivers a press over a UI element.
		internal static bool pointerOverUI;

		public static EventSystem current { get; internal set; }

		private void OnEnable() => current = this;

		public bool IsPointerOverGameObject() => pointerOverUI;
	}
}
