/// <summary>
/// A class that hands out deep copies of itself.
/// </summary>
public interface ICloneableClass
{
	object Clone();
}
