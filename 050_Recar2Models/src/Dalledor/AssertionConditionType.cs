namespace Dalledor
{
	/// <summary>
	/// Specifies the condition that an assertion method checks.
	/// </summary>

#if DALLEDOR_FRAMEWORK
	public
#else
	internal
#endif
		enum AssertionConditionType
	{
		/// <summary>
		/// Indicates the condition parameter must be <c>true</c>
		/// </summary>
		IS_TRUE = 0,

		/// <summary>
		/// Indicates the condition parameter must be <c>false</c>
		/// </summary>
		IS_FALSE = 1,

		/// <summary>
		/// Indicates the condition parameter must be <c>null</c>
		/// </summary>
		IS_NULL = 2,

		/// <summary>
		/// Indicates the condition parameter must be not null (not <c>null</c>)
		/// </summary>
		IS_NOT_NULL = 3
	}
}
