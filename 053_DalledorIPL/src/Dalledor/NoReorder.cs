/*
 * Marker attribute whose uses are dropped unless JETBRAINS_ANNOTATIONS is defined.
 */
using System;
using System.Diagnostics;

namespace Dalledor
{
	[AttributeUsage(AttributeTargets.All)]
	[Conditional("JETBRAINS_ANNOTATIONS")]
	sealed class NoReorder : Attribute
	{
        public NoReorder()
        {
        }
	}
}
