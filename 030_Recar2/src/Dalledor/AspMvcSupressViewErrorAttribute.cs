using System;
using System.Diagnostics;

namespace Dalledor {
	/// <summary>
	/// ReSharper attribute for suppressing "view not resolved" errors in Razor 
	/// views, when using <c>@Html.RenderPartial</c> and similar methods to 
	/// pass dynamic models to the "partial view" templates.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	[Conditional("JETBRAINS_ANNOTATIONS")]
	internal sealed class AspMvcSupressViewErrorAttribute : Attribute {
		/// <summary>
		/// Carries no data. Conditional keeps the attribute out of metadata unless
		/// JETBRAINS_ANNOTATIONS is defined.
		/// </summary>
		public AspMvcSupressViewErrorAttribute() {
		}
	}
}
