using System;

namespace Dalledor
{
	/// <summary>
	/// The marked result or out parameter may hold no value (null) when nothing was found, so the
	/// caller checks it before use.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
		AttributeTargets.Field | AttributeTargets.ReturnValue)]
	sealed class IsMayNotHaveValueAttribute : Attribute
	{
	}
}
