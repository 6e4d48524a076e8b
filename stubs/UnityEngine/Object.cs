// Stand-in for UnityEngine.Object: names, null-equality of destroyed objects, Instantiate (hierarchy clone), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal string m_Name = "";
		[NonSerialized] readonly int m_InstanceID = ++s_NextInstanceID;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		public override bool Equals(object other) => CompareBaseObjects(this, other as Object) && (other is Object || other == null);
		public override int GetHashCode() => m_InstanceID;

		static bool IsNullOrDestroyed(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = IsNullOrDestroyed(a), bNull = IsNullOrDestroyed(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
		public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
		public static implicit operator bool(Object exists) => !IsNullOrDestroyed(exists);

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

		// ---- Destroy ----

		/// <summary>Destroys the object at the end of this frame, or t seconds (game time) later.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNullOrDestroyed(obj)) return;
			Player.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c) go = c.gameObject;
			if (go == null) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Player.FindLive(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Player.FindLive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}

	/// <summary>Instantiate: clones a GameObject hierarchy the way Unity's serializer copies it.</summary>
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_NeedsDeepCopy = new Dictionary<Type, bool>();

		internal static Object Clone(Object original)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
			GameObject clone = CloneTree(srcGo, map, pairs);
			foreach (var (src, dst) in pairs) CopyFields(src, dst, map, 0);
			clone.m_Name = srcGo.m_Name + "(Clone)";

			clone.transform.m_LocalPosition = srcGo.transform.position;

			Player.OnCreatedActive(clone);
			return map[original] as Object;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(src.m_Name, false);
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component nc = (Component)CreateInstance(c.GetType());
				go.AddRaw(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (Transform child in src.transform.m_Children.ToArray())
			{
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.transform.AttachRaw(go.transform);
			}
			return go;
		}

		internal static object CreateInstance(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>The fields Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_Serialized)
			{
				if (s_Serialized.TryGetValue(type, out FieldInfo[] cached)) return cached;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Fields))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
						if (!IsSerializableType(f.FieldType)) continue;
						list.Add(f);
					}
				}
				FieldInfo[] result = list.ToArray();
				s_Serialized[type] = result;
				return result;
			}
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			// Element types are checked recursively, so jagged arrays, arrays of lists and lists
			// of lists count as serializable here, while Unity's serializer skips such nested
			// containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the clone; Unity's serializer has no null for plain
			// [Serializable] class fields or for arrays, so Instantiate there gives a fresh
			// default instance or an empty array instead.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
			if (depth > 10) return null;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in list) nl.Add(CloneValue(item, map, depth + 1));
				return nl;
			}
			if (t.IsValueType)
			{
				if (!NeedsDeepCopy(t)) return v;
				object box = v; // GetValue already returned a fresh box
				CopyFields(box, box, map, depth + 1);
				return box;
			}
			object copy = CreateInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		static bool NeedsDeepCopy(Type t)
		{
			lock (s_NeedsDeepCopy)
			{
				if (s_NeedsDeepCopy.TryGetValue(t, out bool r)) return r;
				s_NeedsDeepCopy[t] = false;
				r = false;
				foreach (FieldInfo f in SerializedFields(t))
					if (!f.FieldType.IsValueType || (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && NeedsDeepCopy(f.FieldType))) { r = true; break; }
				s_NeedsDeepCopy[t] = r;
				return r;
			}
		}
	}
}
