namespace Dalledor;

/// <summary>
/// Specify the method contract which  is checked during execution.
/// </summary>
internal enum AssertionConditionType
{
	/// <summary>
	/// Marked parameter should be evaluated to true.
	/// </summary>
	IS_TRUE,

	/// <summary>
	/// Marked parameter should be evaluated to false.
	/// </summary>
	IS_FALSE,

	/// <summary>
	/// Marked parameter should be evaluated to null value.
	/// </summary>
	IS_NULL,

	/// <summary>
	/// Marked parameter should be evaluated to not null value.
	/// </summary>
	IS_NOT_NULL
}
