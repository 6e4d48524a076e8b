// Stand-in for FullSerializer's [fsObject] and [fsProperty] attributes.
using System;

namespace FullSerializer
{
	// Marks a serialized type. A version string is written as "$version" and must match on reading.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
	public sealed class fsObjectAttribute : Attribute
	{
		public string VersionString;

		public fsObjectAttribute()
		{
		}

		// Reading older models is not needed here: a version that differs fails.
		public fsObjectAttribute(string versionString, params Type[] previousModels)
		{
			VersionString = versionString;
		}
	}

	// Gives a field its name in the JSON.
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : Attribute
	{
		public string Name;

		public fsPropertyAttribute(string name)
		{
			Name = name;
		}
	}
}
