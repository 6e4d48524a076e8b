// Stand-in for the Unity engine's script attributes (UnityEngine namespace).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>AddComponent adds the required component first when the object lacks it.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	/// <summary>Marks the C# class that stands in for a Java class reached through AndroidJavaClass/AndroidJavaObject.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		public readonly string name;
		public JavaClassAttribute(string name) { this.name = name; }
	}
}
