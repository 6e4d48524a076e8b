using System;

/// <summary>
/// A cell of the level grid: index is the column, height the row. Equal when both match.
/// </summary>
[Serializable]
public struct Position : IEquatable<Position>
{
	public int index;
	public int height;

	public Position(int index, int height)
	{
		this.index = index;
		this.height = height;
	}

	public bool Equals(Position other)
	{
		return index == other.index && height == other.height;
	}

	public override bool Equals(object obj)
	{
		return obj is Position && Equals((Position)obj);
	}

	public override int GetHashCode()
	{
		return index * 397 ^ height;
	}
}
