namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Describes method that implements push callback.
	/// </summary>
	/// <typeparam name="TSourceValue">Type of value in source.</typeparam>
	/// <typeparam name="TTargetValue">Type of value in target.</typeparam>
	/// <param name="value">Source value.</param>
	/// <returns>Target value.</returns>
	public delegate TTargetValue PushDelegate<TSourceValue, TTargetValue>( TSourceValue value );
}
