// Stand-in for the Unity engine's object model (not Unity's code): objects, components, the
// messages found by name, coroutines and the serializer that Instantiate copies through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model in one process. Objects read as null once destroyed, and
	/// GameObjects hang on a Transform tree. Awake and other messages are found by reflection, and
	/// a frame loop steps coroutines. Instantiate copies serialized fields through a map from
	/// originals to copies.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

		/// <summary>Copies the whole hierarchy: fresh components, serialized fields copied with references
		/// into the original pointing at the copies; the copy wakes when it is active.</summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component)
					Serializer.CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			Vector3 world = source.transform.position;
			copy.transform.Attach(parent);
			if (worldPositionStays) copy.transform.position = world;
			GameObject.Wake(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
				map[c] = copy.AddComponentRaw(c.GetType());
			foreach (Transform child in source.transform)
				CloneTree(child.gameObject, map).transform.Attach(copy.transform);
			return copy;
		}

		/// <summary>
		/// Destroy takes effect at once here and sends no OnDestroy. Unity defers destruction to
		/// the end of the current frame and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c && c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			else if (obj != null) obj.destroyed = true;
		}

		/// <summary>
		/// Does nothing in this stub. In Unity, the target is kept alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			var so = new T();
			Serializer.FillNulls(so, 0);
			return so;
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;

		public Transform transform { get; private set; }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public GameObject gameObject { get { return this; } }

		public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)))
		{
			foreach (Type t in types)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.go = this;
			components.Add(transform);
			all.Add(this);
		}

		public bool activeSelf { get { return activeSelf_; } internal set { activeSelf_ = value; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Activating an object here only sends Awake to components that are not yet awake. Unity
		/// also sends OnEnable and OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			activeSelf_ = value;
			Wake(this);
		}

		/// <summary>Awake for every component not yet awake, this object first, then its active children.</summary>
		internal static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken && mb)
				{
					mb.awoken = true;
					Messages.Send(mb, "Awake");
				}
			foreach (Transform child in go.transform)
				Wake(child.gameObject);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = AddComponentRaw(type);
			if (c is MonoBehaviour) Wake(this);
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			Serializer.FillNulls(c, 0);
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, found);
		}

		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
				Messages.Send(mb, methodName, value);
		}

		internal void DestroyTree()
		{
			if (destroyed) return;
			foreach (Transform child in transform) child.gameObject.DestroyTree();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			transform.Attach(null);
			all.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled { get { return this && enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Messages.Find(GetType(), methodName, 0).Invoke(this, null));
		}
	}

	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 localPosition_;
		[SerializeField] Quaternion localRotation_ = Quaternion.identity;
		[SerializeField] Vector3 localScale_ = Vector3.one;
		Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
		public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
		/// <summary>
		/// World position here is the parent's position plus the local position, with no parent
		/// rotation or scale applied. Unity's Transform applies both.
		/// </summary>
		public Vector3 position
		{
			get { return parent_ == null ? localPosition_ : parent_.position + localPosition_; }
			set { localPosition_ = parent_ == null ? value : value - parent_.position; }
		}
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
			set { localRotation_ = parent_ == null ? value : Quaternion.Euler(value.eulerAngles - parent_.rotation.eulerAngles); }
		}

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Attach(p);
			if (worldPositionStays) position = world;
			GameObject.Wake(go);
		}

		internal void Attach(Transform p)
		{
			if (parent_ != null) parent_.children.Remove(this);
			parent_ = p;
			if (p != null) p.children.Add(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parent_ == null) return;
			parent_.children.Remove(this);
			parent_.children.Insert(Math.Min(Math.Max(index, 0), parent_.children.Count), this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 offsetMax;
		/// <summary>
		/// rect here always starts at 0,0. In Unity its corner is offset by the pivot, so a centred
		/// pivot on the default 100 by 100 gives -50,-50.
		/// </summary>
		public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: resumed by the frame loop when what it yielded is over.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		MonoBehaviour owner;
		IEnumerator routine;
		int yieldFrame;
		float resumeAt;
		bool yieldedAtEnd;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (c.Advance(false)) running.Add(c);
			return c;
		}

		bool Advance(bool atEnd)
		{
			try
			{
				if (!routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
			yieldFrame = Time.frameCount;
			yieldedAtEnd = atEnd;
			if (routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			return true;
		}

		/// <summary>One pass of the frame loop: after Update (atEnd false) or at the frame's end.</summary>
		internal static void Step(bool atEnd)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { running.Remove(c); continue; }
				object wait = c.routine.Current;
				bool ready = wait is WaitForEndOfFrame
					? atEnd && !(c.yieldedAtEnd && c.yieldFrame == Time.frameCount)
					: !atEnd && (wait is WaitForSeconds ? Time.time >= c.resumeAt - 1e-4f : c.yieldFrame < Time.frameCount);
				if (ready && !c.Advance(atEnd)) running.Remove(c);
			}
		}
	}

	/// <summary>Unity's messages: a method found by name from the runtime type upwards, any visibility;
	/// an exception in it is printed and the frame goes on.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			if (cache.TryGetValue((type, name), out var found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= parameters);
			return cache[(type, name)] = found;
		}

		internal static void Send(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name, 1);
			if (m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(target.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}
	}

	/// <summary>Unity's serializer as Instantiate and a new component see it: public or [SerializeField]
	/// fields, no delegates.</summary>
	internal static class Serializer
	{
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
				&& (t.IsArray || t.IsSerializable || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)));
		}

		/// <summary>A null serialized field of a serializable non-Object type gets an instance.</summary>
		internal static void FillNulls(object obj, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (f.GetValue(obj) != null || !IsSerializableClass(f.FieldType)) continue;
				object value = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType, true);
				f.SetValue(obj, value);
				if (!f.FieldType.IsArray && !(value is IList)) FillNulls(value, depth + 1);
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case Events.UnityEventBase e: return e.CopyWith(map);
				case Array a:
					Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
					return array;
				case IList list when IsSerializableClass(value.GetType()):
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(Copy(item, map));
					return newList;
			}
			if (!IsSerializableClass(value.GetType())) return value;
			object copy = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
