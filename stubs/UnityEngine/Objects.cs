// Stand-in of the Unity engine's object model (no registry serves Unity): objects, components, transforms, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (!IsNull(obj)) Host.toDestroy.Add(obj); }
		public static Object FindObjectOfType(Type type)
		{
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
		}
		public static Object Instantiate(Object original) { return Host.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Host.Clone(original, null);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position; t.rotation = rotation;
			return o;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, prefab;
		public int layer;
		/// <summary>
		/// A plain field that accepts any string, unlike Unity, where setting a tag that is not
		/// defined throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		/// <summary>A RectTransform among the types takes the Transform's place.</summary>
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			foreach (Type t in types)
			{
				var c = (Component)Activator.CreateInstance(t);
				c.gameObject = this;
				if (c is Transform) components[0] = c; else components.Add(c);
			}
		}
		internal GameObject(string name, bool prefab)
		{
			this.name = name; this.prefab = prefab;
			components.Add(new Transform { gameObject = this });
			if (!prefab) Host.objects.Add(this);
		}
		public Transform transform { get { return (Transform)components[0]; } }
		internal bool InPrefab { get { return prefab || (transform.parent != null && transform.parent.gameObject.InPrefab); } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return !destroyed && !prefab && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
		}
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			if (value) { activeSelf = true; Host.Activate(this); return; }
			var wasActive = transform.Hierarchy().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
			activeSelf = false;
			Host.Deactivated(wasActive);
		}
		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(c => c as Object != null); }
		public T[] GetComponents<T>() where T : class { return components.OfType<T>().Where(c => c as Object != null).ToArray(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null); }
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (!Host.loading && !prefab && activeInHierarchy && c is Behaviour b) Host.Wake(b);
			return c;
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		/// <summary>Calls the method by name on every script of this object, as a coroutine when it returns IEnumerator.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (var c in components.OfType<MonoBehaviour>().ToList())
				{
					MethodInfo m = FindMethod(c.GetType(), methodName);
					if (m == null || c.destroyed) continue;
					received = true;
					var ps = m.GetParameters();
					object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
					object r = m.Invoke(c, args);
					if (r is IEnumerator e) c.StartCoroutine(e);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		static MethodInfo FindMethod(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				if (m != null) return m;
			}
			return null;
		}
		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is IConvertible) return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awakened, started;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				// Only enabling sends a message here, and turning a script off calls no OnDisable.
				// Unity differs: it sends OnDisable when an enabled script on an active object is
				// disabled.
				if (value && awakened && gameObject.activeInHierarchy) Host.CallMessage(this, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs on this script's object: it stops when the object is deactivated or destroyed.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(co);
			Host.Advance(co);
			return co;
		}
		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}
		public int childCount { get { return children.Count(c => c != null); } }
		public IEnumerator GetEnumerator() { return children.Where(c => c != null).ToList().GetEnumerator(); }
		internal IEnumerable<Transform> Hierarchy() { yield return this; foreach (var c in children.ToList()) foreach (var t in c.Hierarchy()) yield return t; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c != null && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = _parent == null ? Vector3.one : _parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
	}

	public class RectTransform : Transform { }
}
