using System;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Specifies display name for a value. This class cannot be inherited.
/// </summary>
/// <tocexclude />
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
public sealed class ValueDisplayNameAttribute(string displayName) : Attribute
{
	/// <summary>
	/// Gets the name that is displayed in the user interface that is associated with the value this attribute is applied to.
	/// </summary>
	/// <value>The name to be associated with the value.</value>
	public string DisplayName { get; } = displayName;
}
