/*
 * Declares two marker attributes that are Conditional on JETBRAINS_ANNOTATIONS, so the compiler
 * drops any use of them unless that symbol is defined.
 */
using System;
using System.Diagnostics;
// ReSharper disable once CheckNamespace
namespace Dalledor {
	// https://www.jetbrains.com/help/resharper/Reference__Code_Annotation_Attributes.html#aspmvcsupressviewerror.v10

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	[Conditional("JETBRAINS_ANNOTATIONS")]
	sealed class AspMvcSupressViewErrorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	[Conditional("JETBRAINS_ANNOTATIONS")]
	sealed class NoReorder : Attribute { }
}
