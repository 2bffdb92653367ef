// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, prefabs and Instantiate, and the yield instructions of coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string name_ = "";

		public virtual string name { get { return name_; } set { name_ = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>Done at the end of the frame; a GameObject goes with its children.</summary>
		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				Host.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad_ = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component[]>();
			Host.deferDepth_++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map, pairs);
				foreach (Component[] pair in pairs)
					CopyFields(pair[0], pair[1], map);
				clone.name = source.name + "(Clone)";
				clone.transform.localPosition = position;
				clone.transform.localRotation = rotation;
			}
			finally
			{
				Host.deferDepth_--;
			}
			if (clone.activeInHierarchy)
				Host.WakeHierarchy(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform);
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelf_ = source.activeSelf_;
			map[source] = go;
			map[source.transform] = go.transform;
			source.transform.CopyLocalTo(go.transform);
			if (parent != null)
				go.transform.Attach(parent.transform);
			foreach (Component c in source.components_)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AddInternal(copy);
				map[c] = copy;
				pairs.Add(new Component[] { c, copy });
			}
			foreach (Transform child in source.transform.children_)
				CloneTree(child.gameObject, go, map, pairs);
			return go;
		}

		static readonly Assembly engineAssembly_ = typeof(Object).Assembly;

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour)
				((Behaviour)to).enabled_ = ((Behaviour)from).enabled_;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == engineAssembly_;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0)
						continue;
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						continue;
					if (!engine && !Serializable(f.FieldType))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components_ = new List<Component>();
		internal bool activeSelf_ = true;
		internal bool isAsset_;
		internal bool keepOnLoad_;
		int activeVersion_ = -1;
		bool activeCached_;
		Transform transform_;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		/// <summary>Passing typeof(RectTransform) makes a UI object, as in the engine.</summary>
		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0) { }

		internal GameObject(string name, bool ui)
		{
			this.name = name;
			transform_ = ui ? new RectTransform() : new Transform();
			AddInternal(transform_);
			Host.objects_.Add(this);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }

		public bool activeInHierarchy
		{
			get
			{
				if (activeVersion_ != Host.hierarchyVersion_)
				{
					Transform p = transform_.parent;
					activeCached_ = activeSelf_ && !destroyed && (p == null || p.gameObject.activeInHierarchy);
					activeVersion_ = Host.hierarchyVersion_;
				}
				return activeCached_;
			}
		}

		/// <summary>In the scene, not part of a prefab asset.</summary>
		internal bool InScene { get { return !destroyed && !transform_.root.gameObject.isAsset_; } }

		public void SetActive(bool value)
		{
			if (activeSelf_ == value)
				return;
			bool wasActive = activeInHierarchy;
			activeSelf_ = value;
			Host.hierarchyVersion_++;
			if (!wasActive && activeInHierarchy)
				Host.WakeHierarchy(this);
			else if (wasActive && !value)
				Host.SweepRoutines();
		}

		internal void AddInternal(Component c)
		{
			c.gameObject_ = this;
			components_.Add(c);
			Host.Register(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			AddInternal(c);
			if (activeInHierarchy && InScene && Host.deferDepth_ == 0)
				Host.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components_)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
				return default(T);
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in transform_.children_)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components_)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			foreach (Transform child in go.transform_.children_)
				Collect(child.gameObject, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform_; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null && t.gameObject.activeInHierarchy)
					return found;
			}
			return default(T);
		}

		/// <summary>Active scene objects only; prefabs are never returned.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects_)
				if (go.name == name && !go.destroyed && go.activeInHierarchy && go.InScene)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObject_;
		[NonSerialized] internal int order_;

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_.transform; } }
		public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
		public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }

		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }

		/// <summary>The engine's own components do their waking work here.</summary>
		internal virtual void EngineAwake() { }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value)
					return;
				enabled_ = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (value && mb != null && mb.awoken_ && gameObject_.activeInHierarchy && gameObject_.InScene)
					Host.Send(mb, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken_;
		[NonSerialized] internal bool started_;
		[NonSerialized] internal Action update_, fixedUpdate_, lateUpdate_, onGUI_;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartRoutine(this, routine);
		}

		/// <summary>Finds the method by name at any visibility; one that returns null just runs.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName);
			if (m == null)
				throw new MissingMethodException(GetType().Name, methodName);
			IEnumerator routine = m.Invoke(this, null) as IEnumerator;
			return routine == null ? null : Host.StartRoutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Host.StopRoutines(this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal virtual void CopyLocalTo(Transform t)
		{
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
		}

		internal void Attach(Transform newParent)
		{
			if (parent_ != null)
				parent_.children_.Remove(this);
			parent_ = newParent;
			if (newParent != null)
				newParent.children_.Add(this);
			Host.hierarchyVersion_++;
		}

		public Transform parent
		{
			get { return parent_; }
			set { SetParent(value); }
		}

		/// <summary>Keeps the world position, rotation and scale.</summary>
		public void SetParent(Transform newParent)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			Attach(newParent);
			position = pos;
			rotation = rot;
			Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
			localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			if (!wasActive && gameObject.activeInHierarchy && gameObject.InScene)
				Host.WakeHierarchy(gameObject);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parent_ != null)
					t = t.parent_;
				return t;
			}
		}

		public int childCount { get { return children_.Count; } }
		public Transform GetChild(int index) { return children_[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children_).GetEnumerator(); }

		internal Vector3 lossyScale
		{
			get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parent_ == null ? local : parent_.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parent_ == null ? p : parent_.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
	}

	/// <summary>A UI object's transform; anchoredPosition is kept as its own value.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition;

		internal override void CopyLocalTo(Transform t)
		{
			base.CopyLocalTo(t);
			((RectTransform)t).anchoredPosition = anchoredPosition;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;
		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner_;
		internal IEnumerator routine_;
		internal int kind_;
		internal double resumeAt_;
		internal int frame_;
		internal bool dead_;
		internal object waitFor_;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
