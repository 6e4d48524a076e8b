// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass: they reach the C# classes marked [JavaClass("java.class.Name")] instead of Java.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	/// <summary>A Java object: here the C# object it wraps, handed back unwrapped when passed to a Java method.</summary>
	public class AndroidJavaObject : IDisposable
	{
		internal object m_Object;

		internal AndroidJavaObject(object wrapped) { m_Object = wrapped; }

		public void Dispose()
		{
			// Only drops the reference; Unity's Dispose also frees the Java-side object reference.
			m_Object = null;
		}
	}

	/// <summary>A Java class: CallStatic calls the stand-in's public static method of that name, GetStatic reads its public static field or property.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>();

		readonly Type m_Type;

		public AndroidJavaClass(string className) : base(null) { m_Type = FindClass(className); }

		public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);

		public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));

		public T GetStatic<T>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
			FieldInfo f = m_Type.GetField(fieldName, flags);
			if (f != null) return Convert<T>(f.GetValue(null));
			// Unity reads only Java static fields; this stub also accepts a C# static property.
			PropertyInfo p = m_Type.GetProperty(fieldName, flags);
			if (p != null) return Convert<T>(p.GetValue(null));
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in " + m_Type.Name);
		}

		static Type FindClass(string className)
		{
			lock (s_Classes)
			{
				if (s_Classes.TryGetValue(className, out Type t)) return t;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
					foreach (Type candidate in types)
					{
						JavaClassAttribute attr = candidate.GetCustomAttribute<JavaClassAttribute>();
						if (attr != null && attr.name == className) { s_Classes[className] = candidate; return candidate; }
					}
				}
			}
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		object Invoke(string methodName, object[] args)
		{
			object[] a = new object[args.Length];
			for (int i = 0; i < args.Length; i++) a[i] = args[i] is AndroidJavaObject o ? o.m_Object : args[i];
			foreach (MethodInfo m in m_Type.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name != methodName || !Accepts(m.GetParameters(), a)) continue;
				try { return m.Invoke(null, a); }
				catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method with name='" + methodName + "' in " + m_Type.Name);
		}

		static bool Accepts(ParameterInfo[] ps, object[] a)
		{
			if (ps.Length != a.Length) return false;
			for (int i = 0; i < ps.Length; i++)
				if (a[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(a[i])) return false;
			return true;
		}

		static T Convert<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T t) return t;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
			return (T)System.Convert.ChangeType(value, typeof(T));
		}
	}
}
