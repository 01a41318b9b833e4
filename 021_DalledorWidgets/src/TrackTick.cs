namespace Dalledor.Widgets
{
	/// <summary>
	/// Represents track tic placement.
	/// </summary>
	public readonly struct TrackTick
	{
		#region ctor

		/// <summary>
		/// Immutable tick description produced by ITickPlacement implementations.
		/// </summary>
		public TrackTick(decimal value, bool isBig)
		{
			Value = value;
			IsBig = isBig;
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets tick value.
		/// </summary>
		public decimal Value { get; }

		/// <summary>
		/// Gets whether tick should be big or not.
		/// </summary>
		public bool IsBig { get; }

		#endregion
	}
}
