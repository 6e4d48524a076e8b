// Stand-in for FullSerializer's [fsObject] and [fsProperty] attributes.
using System;

namespace FullSerializer
{
	// Marks a serialized type. A version string is written as "$version" and must match on reading.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
	public sealed class fsObjectAttribute : Attribute
	{
		public string VersionString;
		public Type[] PreviousModels;

		public fsObjectAttribute()
		{
		}

		public fsObjectAttribute(string versionString, params Type[] previousModels)
		{
			VersionString = versionString;
			PreviousModels = previousModels;
		}
	}

	// Gives a field its name in the JSON.
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : Attribute
	{
		public string Name;

		public fsPropertyAttribute() : this(string.Empty)
		{
		}

		public fsPropertyAttribute(string name)
		{
			Name = name;
		}
	}
}
