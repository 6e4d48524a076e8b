using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Deep member-wise copies: every field of the object and of the objects it holds is copied, so
/// the copy shares nothing that can change with the original. Engine objects are kept as
/// references, as an inspector reference would be.
/// </summary>
public static class ClassCloneCreator
{
	public static object Clone(object original)
	{
		return Clone(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
	}

	private static object Clone(object original, Dictionary<object, object> copies)
	{
		if (original == null)
		{
			return null;
		}

		Type type = original.GetType();
		if (type.IsPrimitive || type.IsEnum || original is string || original is UnityEngine.Object)
		{
			return original;
		}

		object copy;
		if (!type.IsValueType && copies.TryGetValue(original, out copy))
		{
			return copy;
		}

		Array array = original as Array;
		if (array != null)
		{
			Array arrayCopy = (Array)array.Clone();
			copies[original] = arrayCopy;
			int[] indices = new int[array.Rank];
			CopyElements(array, arrayCopy, indices, 0, copies);
			return arrayCopy;
		}

		copy = RuntimeHelpers.GetUninitializedObject(type);
		if (!type.IsValueType)
		{
			copies[original] = copy;
		}

		for (Type current = type; current != null; current = current.BaseType)
		{
			foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				field.SetValue(copy, Clone(field.GetValue(original), copies));
			}
		}

		return copy;
	}

	private static void CopyElements(Array source, Array target, int[] indices, int dimension, Dictionary<object, object> copies)
	{
		for (int i = source.GetLowerBound(dimension); i <= source.GetUpperBound(dimension); i++)
		{
			indices[dimension] = i;
			if (dimension + 1 < source.Rank)
			{
				CopyElements(source, target, indices, dimension + 1, copies);
			}
			else
			{
				target.SetValue(Clone(source.GetValue(indices), copies), indices);
			}
		}
	}
}
