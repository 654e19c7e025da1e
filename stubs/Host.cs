// Host side of the engine stand-in, no engine API: what the engine itself does around the scripts.
// It loads a scene, runs frames and their messages, draws gizmos, feeds input and unloads; example/ and tests/ drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

namespace Headless
{
	public static class Host
	{
		private static readonly List<GameObject> scene = new();
		private static readonly List<(Object obj, double due)> doomed = new();
		private static readonly List<Coroutine> routines = new();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new();
		private static List<ScriptableObject> loading;
		private static double clock, fixedTime;
		private static int frameCount;

		/// <summary>
		/// Set by Application.Quit.
		/// </summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>
		/// Builds a scene: messages wait while build creates the objects and sets their fields, then each
		/// ScriptableObject gets OnEnable and the objects are activated (Awake, OnEnable). Start comes with the first frame.
		/// </summary>
		public static void Load(Action build)
		{
			loading = new List<ScriptableObject>();
			try
			{
				build();
			}
			finally
			{
				List<ScriptableObject> assets = loading;
				loading = null;
				assets.ForEach(so => Send(so, "OnEnable"));
				scene.Where(go => go.transform.parent is null).ToList().ForEach(Refresh);
			}
		}

		/// <summary>
		/// Takes a hierarchy out of the scene as a prefab asset: it never runs, and only its clones do.
		/// </summary>
		public static T MakePrefab<T>(T prefab) where T : Object
		{
			foreach (GameObject go in Subtree(prefab as GameObject ?? (prefab as Component).gameObject))
			{
				go.asset = true;
				scene.Remove(go);
			}
			return prefab;
		}

		public static void NameLayer(int layer, string name) => LayerMask.names[layer] = name;

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>
		/// Sets a control by its path, such as "&lt;Mouse&gt;/position" (a Vector2) or "&lt;Mouse&gt;/leftButton" (a float).
		/// </summary>
		public static void SetControl(string path, object value) => InputAction.Set(path, value);

		/// <summary>
		/// True while a press is delivered over a UI element.
		/// </summary>
		public static bool PointerOverUI { set => EventSystem.pointerOverUI = value; }

		/// <summary>
		/// Every component of type T on the scene's objects, active or not.
		/// </summary>
		public static IEnumerable<T> FindAll<T>() => scene.SelectMany(go => go.components).OfType<T>();

		/// <summary>
		/// One frame of dt seconds: pending Starts, fixed steps, Updates, coroutines, LateUpdates, then due destroys.
		/// </summary>
		public static void Frame(float dt)
		{
			frameCount++;
			float delta = Time.deltaTime = dt * Time.timeScale;
			clock += delta;
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.live && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			for (Time.deltaTime = Time.fixedDeltaTime; fixedTime + Time.fixedDeltaTime <= clock + 1e-6; fixedTime += Time.fixedDeltaTime)
				Each("FixedUpdate");
			Time.deltaTime = delta;
			Each("Update");
			foreach (Coroutine co in routines.ToArray())
				if (!co.owner || !co.owner.gameObject.activeInHierarchy)
					routines.Remove(co);
				else if (co.frame < frameCount && co.resumeAt <= clock + 1e-6)
					Advance(co);
			Each("LateUpdate");
			foreach (var d in doomed.ToArray())
				if (d.due <= clock + 1e-6)
				{
					doomed.Remove(d);
					DestroyNow(d.obj);
				}
		}

		/// <summary>
		/// Runs the gizmo messages, as the editor does when it draws the scene view.
		/// </summary>
		public static void DrawGizmos()
		{
			foreach (MonoBehaviour mb in Behaviours().Where(mb => mb.live))
			{
				Send(mb, "OnDrawGizmos");
				Send(mb, "OnDrawGizmosSelected");
			}
		}

		/// <summary>
		/// Drops the whole scene and the engine's state, with no messages.
		/// </summary>
		public static void Unload()
		{
			foreach (GameObject go in scene)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			scene.Clear();
			doomed.Clear();
			routines.Clear();
			InputAction.controls.Clear();
			InputAction.enabledActions.Clear();
			EventSystem.current = null;
			EventSystem.pointerOverUI = false;
			Time.timeScale = 1;
			clock = fixedTime = 0;
			QuitRequested = false;
		}

		internal static void Add(GameObject go)
		{
			scene.AddRange(Subtree(go).Except(scene));
			Refresh(go);
		}

		private static IEnumerable<GameObject> Subtree(GameObject go) =>
			go.transform.children.SelectMany(t => Subtree(t.gameObject)).Prepend(go);

		internal static void Loaded(ScriptableObject so)
		{
			if (loading != null)
				loading.Add(so);
			else
				Send(so, "OnEnable");
		}

		/// <summary>
		/// Brings each behaviour of the hierarchy in line with its state: Awake once it is first active in the
		/// hierarchy, OnEnable or OnDisable when enabled-and-active turns.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			if (loading != null || go.destroyed || go.asset)
				return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!mb.awoken && go.activeInHierarchy)
				{
					mb.awoken = true;
					Send(mb, "Awake");
				}
				bool on = mb.isActiveAndEnabled && !mb.destroyed;
				if (on != mb.live)
				{
					mb.live = on;
					Send(mb, on ? "OnEnable" : "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj)
				doomed.Add((obj, clock + t));
		}

		private static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			var go = obj as GameObject;
			List<GameObject> objects = go == null ? new List<GameObject>() : Subtree(go).ToList();
			List<Component> components = go != null ? objects.SelectMany(g => g.components).ToList()
				: obj is Component one ? new List<Component> { one } : new List<Component>();
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().Where(mb => mb.live))
			{
				mb.live = false;
				Send(mb, "OnDisable");
			}
			foreach (Component c in components)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
			objects.ForEach(g => g.destroyed = true);
			scene.RemoveAll(objects.Contains);
			go?.transform.Link(null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>
		/// Runs the coroutine to its next yield; a yielded IEnumerator runs to its end before the outer one goes on.
		/// </summary>
		private static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				try
				{
					if (!top.MoveNext())
					{
						co.stack.Pop();
						continue;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					break;
				}
				if (top.Current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.frame = frameCount;
				co.resumeAt = clock + (top.Current is WaitForSeconds wait ? wait.seconds : 0);
				return;
			}
			routines.Remove(co);
		}

		private static MonoBehaviour[] Behaviours() => FindAll<MonoBehaviour>().ToArray();

		private static void Each(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.live && mb.started)
					Send(mb, message);
		}

		/// <summary>
		/// Calls the message by reflection, whatever its access; an exception is written to the log and the frame goes on.
		/// </summary>
		private static void Send(object target, string message)
		{
			if (!messages.TryGetValue((target.GetType(), message), out MethodInfo method))
			{
				for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(target.GetType(), message)] = method;
			}
			try
			{
				method?.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}
	}
}
