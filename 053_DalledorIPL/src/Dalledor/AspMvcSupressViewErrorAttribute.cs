using System;
using System.Diagnostics;

namespace Dalledor
{
	/// <summary>
	/// ASP.NET MVC attribute that allows to suppress inspections for Razor *.cshtml views.
	/// 
	/// See http://www.jetbrains.com/resharper/help/Reference__Code_Annotation_Attributes.html
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	[Conditional("JETBRAINS_ANNOTATIONS")]
	sealed class AspMvcSupressViewErrorAttribute : Attribute
	{
        /// <summary>
        /// Uses of this attribute are kept only in builds that define the JETBRAINS_ANNOTATIONS
        /// symbol.
        /// </summary>
        public AspMvcSupressViewErrorAttribute()
        {
        }
	}
}
