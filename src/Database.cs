/*
 * Holds the level packs, characters and colour entries set up on the scene object, reached through
 * Instance; GetColor and GetBallPrefab look entries up by key with a linear search.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's data: the level packs with their level resources, the characters in display order
/// and the colour table.
/// </summary>
public class Database : MonoBehaviour
{
	[Serializable]
	public class LevelPack
	{
		public string[] levelResources;
	}

	[Serializable]
	public class Character
	{
		public string spriteResourceName;
	}

	[Serializable]
	public class CharacterEntry
	{
		public CharacterId id;
		public Character character;
	}

	[Serializable]
	public class ColorEntry
	{
		public ColorType type;
		public Color color;
	}

	public LevelPack[] levelPacks;
	public CharacterEntry[] characters;
	public ColorEntry[] colors;

	private static Database instance = null;

	/// <summary>
	/// Before Awake has stored this object, the first call finds it by searching the scene.
	/// </summary>
	public static Database Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<Database>();
			}

			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public Color GetColor(ColorType type)
	{
		// Each type asked for needs an entry, because Array.Find gives null when none matches and
		// reading its color then fails.
		return Array.Find(colors, entry => entry.type == type).color;
	}

	public CharacterEntry[] GetAllCharacters()
	{
		return characters;
	}

	/// <summary>
	/// Returns the character of the first entry with this id, or null when no entry matches.
	/// </summary>
	public Character GetBallPrefab(CharacterId id)
	{
		foreach (CharacterEntry entry in characters)
		{
			if (entry.id == id)
			{
				return entry.character;
			}
		}

		return null;
	}
}
