using System.Globalization;
using Dalledor.Primitives;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Extended scale structure.
	/// </summary>
	public readonly struct ExtScale
	{
		/// <summary>
		/// Returns default <see cref="ExtScale"/>. Always returns <see cref="Default"/>.
		/// </summary>
		public static ExtScale Default { get; } = new ExtScale(Scale.Default, Size.Empty, Size.Empty);

		/// <summary>
		/// A default value with no any scale.
		/// </summary>
		private const double NoScale = 1.0;

		/// <summary>
		/// Gets the horizontal scale factor.
		/// </summary>
		public double X { get; }

		/// <summary>
		/// Gets the vertical scale factor.
		/// </summary>
		public double Y { get; }

		/// <summary>
		/// Gets a value indicating whether both horizontal and vertical scales are 1.0.
		/// </summary>
		public bool IsDefault => X == NoScale && Y == NoScale;

		/// <summary>
		/// Gets the minimum possible plate size.
		/// </summary>
		public Size MinPlateSize { get; }

		/// <summary>
		/// Gets the maximum possible plate size.
		/// </summary>
		public Size MaxPlateSize { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtScale"/> structure with specified scale elements.
		/// </summary>
		/// <param name="scale">Scale factor.</param>
		/// <param name="minPlateSize">The minimum possible plate size.</param>
		/// <param name="maxPlateSize">The maximum possible plate size.</param>
		public ExtScale(Scale scale, Size minPlateSize, Size maxPlateSize)
		{
			X = scale.X;
			Y = scale.Y;
			MinPlateSize = minPlateSize;
			MaxPlateSize = maxPlateSize;
		}

		/// <summary>
		/// Returns the string representation of this scale.
		/// </summary>
		/// <returns>Human-readable string representation of this scale.</returns>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:0.0###} x {1:0.0###}", X, Y);
	}
}
