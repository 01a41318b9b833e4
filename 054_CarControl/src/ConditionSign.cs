/*
 * Lists six comparison operators, each carrying a string id under one localization scope for its
 * display text.
 */
using Dalledor.Localization;

namespace CarControl
{
	[LocalizationScope("Automarshal.ConditionSign")]
	public enum ConditionSign
	{
		[StringId("Equal")]
		Equal,

		[StringId("NotEqual")]
		NotEqual,

		[StringId("Less")]
		Less,

		[StringId("LessOrEqual")]
		LessOrEqual,

		[StringId("More")]
		More,

		[StringId("MoreOrEqual")]
		MoreOrEqual
	}
}
