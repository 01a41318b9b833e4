namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Describes method that implements pull callback.
	/// </summary>
	/// <typeparam name="TSourceValue">Type of value in source.</typeparam>
	/// <typeparam name="TTargetValue">Type of value in target.</typeparam>
	/// <param name="value">Target value.</param>
	/// <returns>Source value.</returns>
	public delegate TSourceValue PullDelegate<TSourceValue, TTargetValue>( TTargetValue value );
}
