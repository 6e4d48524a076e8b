using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers the scene builders use to lay out a scene the way the Unity editor would hold it.
/// </summary>
public static class SceneKit
{
	/// <summary>A new GameObject named <paramref name="name"/> (under <paramref name="parent"/> if given) carrying a T.</summary>
	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>A new empty GameObject, placed under <paramref name="parent"/> with its local position kept.</summary>
	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A Text showing <paramref name="text"/>.</summary>
	public static Text MakeText(string name, Transform parent, string text = "")
	{
		Text label = Make<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>A Button with a child Text showing <paramref name="label"/>, calling <paramref name="onClick"/> when pressed.</summary>
	public static Button MakeButton(string name, Transform parent, string label, UnityAction onClick)
	{
		Button button = Make<Button>(name, parent);
		MakeText("Text", button.transform, label);
		button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>
	/// Gives each serialized field of the component (public or [SerializeField]) that is of a GameObject or
	/// Component type and still empty a plain child object of that type, named after the field. Arrays and
	/// other fields stay as they are.
	/// </summary>
	public static void FillUnset(Component c)
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				Type ft = f.FieldType;
				bool isObject = ft == typeof(GameObject);
				bool isComponent = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract;
				if (!isObject && !isComponent) continue;
				if ((UnityEngine.Object)f.GetValue(c) != null) continue;
				GameObject child = Obj(f.Name, c.transform);
				f.SetValue(c, isObject ? (object)child : child.AddComponent(ft));
			}
		}
	}

	/// <summary>The prefab (or other resource) at that Resources path; it must exist.</summary>
	public static T Prefab<T>(string path) where T : UnityEngine.Object
	{
		T asset = Resources.Load<T>(path);
		if (asset == null) throw new InvalidOperationException("Resources/" + path + " (" + typeof(T).Name + ") not found");
		return asset;
	}
}
