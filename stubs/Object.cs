// Stand-in for the Unity engine's core module (UnityEngine): objects, the hierarchy, components, cloning and coroutines, run headless by Headless.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Headless;

namespace UnityEngine
{
	public class Object
	{
		internal string objName;
		internal bool destroyed;

		public string name
		{
			get => this is Component c ? c.gameObject.objName : objName;
			set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		/// <summary>
		/// Plain reference equality in this stub, so a destroyed object's Equals(null) is false;
		/// Unity's Equals, like ==, counts a destroyed object as equal to null.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Returns only the name in this stub; Unity's ToString adds the object's type in
		/// parentheses after it.
		/// </summary>
		public override string ToString() => name;

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, true, position, rotation);

		public static void Destroy(Object obj) => Host.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);

		/// <summary>
		/// Clones the whole hierarchy of the original's GameObject; references into it point at the clones.
		/// </summary>
		private static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			GameObject copy = CloneTree(original as GameObject ?? (original as Component).gameObject, map, pairs);
			foreach (var (from, to) in pairs)
				CopyFields(from, to, map);
			if (parent != null)
				copy.transform.Link(parent);
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			Host.Add(copy);
			return (T)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			// Every copy, the root included, keeps its source's name in this stub, where Unity
			// adds "(Clone)" to the name of the copied root.
			var go = new GameObject(source.objName, null) { layer = source.layer, active = source.active };
			map[source] = go;
			foreach (Component c in source.components)
				pairs.Add((c, (Component)(map[c] = go.Attach(c.GetType()))));
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map, pairs).transform.Link(go.transform);
			return go;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o:
					return map.TryGetValue(o, out Object clone) ? clone : o;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
						array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
				case IList l:
					var list = (IList)Activator.CreateInstance(l.GetType());
					foreach (object item in l)
						list.Add(CopyValue(item, map));
					return list;
				case string:
					return value;
			}
			if (value == null || !value.GetType().IsClass || !value.GetType().IsDefined(typeof(SerializableAttribute)))
				return value;
			object copy = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, copy, map);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new();
		internal bool active = true, asset;

		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) : this(name, Type.EmptyTypes) { }

		public GameObject(string name, params Type[] components)
		{
			objName = name;
			if (components == null)
			{
				return; // a clone's bare object, filled by Instantiate
			}
			Attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			Host.Add(this);
			foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(t);
		}

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			transform ??= c as Transform;
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			Host.Refresh(this);
			return c;
		}

		public void SetActive(bool value)
		{
			active = value;
			Host.Refresh(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform t, List<T> found)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			found.AddRange(t.gameObject.components.OfType<T>());
			foreach (Transform child in t.children)
				Collect(child, found);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;

		public T GetComponent<T>() => go.GetComponent<T>();
		public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

		/// <summary>
		/// Also returns components on inactive GameObjects in this stub; Unity's
		/// GetComponentInParent without includeInactive skips them.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.TryGetComponent(out T found))
					return found;
			return default;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				m_Enabled = value;
				Host.Refresh(gameObject);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			so.objName = "";
			Host.Loaded(so);
			return so;
		}
	}

	public class Transform : Component
	{
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
		private Transform parentTransform;
		internal readonly List<Transform> children = new();

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }

		public Vector3 position
		{
			get => parentTransform is null ? m_LocalPosition : parentTransform.position + parentTransform.rotation * m_LocalPosition;
			set => m_LocalPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform is null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation;
			set => m_LocalRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value, true);
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			Link(newParent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
			Host.Refresh(gameObject);
		}

		internal void Link(Transform newParent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		/// <summary>
		/// A transform without a parent is left where it is in this stub; Unity moves a root
		/// transform among the scene's root objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (parentTransform is null)
				return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
		}

		public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);

		/// <summary>
		/// Moves in the transform's own space.
		/// </summary>
		public void Translate(Vector3 translation) => position += rotation * translation;
	}

	public class RectTransform : Transform { }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new();
		internal double resumeAt;
		internal int frame;
	}

	/// <summary>
	/// Waits on scaled time, so it stands still while Time.timeScale is 0.
	/// </summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
