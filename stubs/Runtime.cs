// Stand-in for the Unity engine's runtime services (UnityEngine): time, screen, logging, gizmos, camera, renderer, animator and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Headless;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// The frame's time times timeScale; inside FixedUpdate, fixedDeltaTime.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
	}

	public static class Application
	{
		/// <summary>
		/// Asks the host to end the program after this frame.
		/// </summary>
		public static void Quit() => Host.QuitRequested = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) => Console.WriteLine($"Debug.DrawLine {start} {end} {color}");
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) => Console.WriteLine($"Debug.DrawRay {start} {dir} {color}");
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmos.DrawLine {from} {to} {color}");
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Vertical, in degrees.
		/// </summary>
		public float fieldOfView = 60;

		public static Camera main => Host.FindAll<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

		/// <summary>
		/// A perspective ray from the camera through the screen point, origin bottom-left.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = Screen.width / (float)Screen.height;
			var dir = new Vector3((2 * pos.x / Screen.width - 1) * h * aspect, (2 * pos.y / Screen.height - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public class Renderer : Component
	{
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Host side: the triggers this animator got, in order.
		/// </summary>
		public readonly List<int> triggers = new();

		public void SetTrigger(int id) => triggers.Add(id);

		public static int StringToHash(string name)
		{
			int hash = 17;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
