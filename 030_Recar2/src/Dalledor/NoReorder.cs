using System;
using System.Diagnostics;

namespace Dalledor {
	/// <summary>
	/// Prevents ReSharper from reordering the members of the marked code.
	/// </summary>
	[Conditional("JETBRAINS_ANNOTATIONS")]
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class NoReorder : Attribute { }
}
