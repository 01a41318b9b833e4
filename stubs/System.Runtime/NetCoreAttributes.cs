// Stand-in for two attributes that .NET 5+ has and that .NET Framework 4.8 and mono lack
// (see shared/BUILD.md). They only mark code for the compiler and analysers: the platform
// attribute is information, SkipLocalsInit lets the compiler omit zeroing stack locals.
using System;

namespace System.Runtime.Versioning
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	sealed class SupportedOSPlatformAttribute : Attribute
	{
		public SupportedOSPlatformAttribute(string platformName)
		{
			PlatformName = platformName;
		}

		public string PlatformName { get; }
	}
}

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct |
		AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method |
		AttributeTargets.Property | AttributeTargets.Event, Inherited = false)]
	sealed class SkipLocalsInitAttribute : Attribute
	{
	}
}
