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

	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>();

		internal object m_Object;
		internal Type m_Type;

		/// <summary>new of the Java class: constructs its C# stand-in with the arguments.</summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_Type = FindClass(className);
			object[] a = Unwrap(args);
			try { m_Object = Activator.CreateInstance(m_Type, a); }
			catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			catch (MissingMethodException) { throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " with " + a.Length + " arguments"); }
		}

		internal AndroidJavaObject(object wrapped)
		{
			m_Object = wrapped;
			m_Type = wrapped.GetType();
		}

		protected AndroidJavaObject(Type type) { m_Type = type; }

		public void Call(string methodName, params object[] args) => Invoke(m_Object, methodName, args, false);

		public T Call<T>(string methodName, params object[] args) => Convert<T>(Invoke(m_Object, methodName, args, false));

		public T Get<T>(string fieldName) => Convert<T>(Read(m_Object, fieldName, false));

		public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args, true);

		public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(null, methodName, args, true));

		public T GetStatic<T>(string fieldName) => Convert<T>(Read(null, fieldName, true));

		public void Dispose()
		{
			m_Object = null;
		}

		internal static Type FindClass(string className)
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

		static object[] Unwrap(object[] args)
		{
			if (args == null) return Array.Empty<object>();
			object[] a = new object[args.Length];
			for (int i = 0; i < args.Length; i++) a[i] = args[i] is AndroidJavaObject o ? o.m_Object : args[i];
			return a;
		}

		object Invoke(object target, string methodName, object[] args, bool isStatic)
		{
			object[] a = Unwrap(args);
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in m_Type.GetMethods(flags))
			{
				if (m.Name != methodName || !Accepts(m.GetParameters(), a)) continue;
				try { return m.Invoke(target, a); }
				catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method with name='" + methodName + "' in " + m_Type.Name);
		}

		static bool Accepts(ParameterInfo[] ps, object[] a)
		{
			if (ps.Length != a.Length) return false;
			for (int i = 0; i < ps.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				if (a[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(a[i])) return false;
			}
			return true;
		}

		object Read(object target, string fieldName, bool isStatic)
		{
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			FieldInfo f = m_Type.GetField(fieldName, flags);
			if (f != null) return f.GetValue(target);
			PropertyInfo p = m_Type.GetProperty(fieldName, flags);
			if (p != null) return p.GetValue(target);
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no " + (isStatic ? "static " : "") + "field with name='" + fieldName + "' in " + m_Type.Name);
		}

		static T Convert<T>(object value)
		{
			if (value == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
			if (value is T t) return t;
			return (T)System.Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className)) { }
	}
}
