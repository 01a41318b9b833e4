namespace Dalledor
{
	using System;

	/// <summary>
	///	Indicates that the marked method unconditionally terminates control flow execution. For 
	///	example, it could unconditionally throw exception.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[Obsolete("Use [ContractAnnotation('=> halt')] instead")]
	internal sealed class TerminatesProgramAttribute : Attribute
	{
		/// <summary>
		/// Each use draws an obsolete warning naming the suggested replacement annotation.
		/// </summary>
		public TerminatesProgramAttribute() {
		}
	}
}
