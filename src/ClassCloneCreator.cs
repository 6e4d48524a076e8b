using System;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Deep member-wise copies of plain data classes such as PickupData: every field is copied, and the
/// object a field holds is copied in turn; strings and engine objects are kept as references. Arrays
/// and collections are not supported.
/// </summary>
public static class ClassCloneCreator
{
	public static object Clone(object original)
	{
		if (original == null || original is string || original is UnityEngine.Object || original.GetType().IsPrimitive || original.GetType().IsEnum)
		{
			return original;
		}

		object copy = RuntimeHelpers.GetUninitializedObject(original.GetType());
		for (Type type = original.GetType(); type != null; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				field.SetValue(copy, Clone(field.GetValue(original)));
			}
		}

		return copy;
	}
}
