using Recar2.Algorithms;
using System;

namespace Internals
{
	using Recar2;
	using Algorithms = Recar2.Algorithms;

	/// <summary>
	/// Maps each public option enum to its internal counterpart in Recar2.Algorithms and back.
	/// Every pair of methods must stay a full one-to-one mapping, so adding a member on either side
	/// needs a case in both directions.
	/// </summary>
	internal static class Converters
	{
        /// <summary>
        /// The strategy names differ between the two sides, so the pairing is fixed here. For
        /// example Vega maps to Lite and Lite maps back to Vega.
        /// </summary>
        public static ProcessingStrategy FromInternal(this LocalizationStrategy value)
        {
			switch (value)
			{
				case LocalizationStrategy.Altair: return ProcessingStrategy.PreLocalization;
				case LocalizationStrategy.Vega: return ProcessingStrategy.Lite;
				case LocalizationStrategy.Rigel: return ProcessingStrategy.YoloLocalization;
				// Any value outside the listed members, including an out-of-range cast integer,
				// throws instead of falling back to a default strategy.
				default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}

        public static LocalizationStrategy ToInternal(this ProcessingStrategy value)
        {
			switch (value)
			{
				case ProcessingStrategy.PreLocalization: return LocalizationStrategy.Altair;
				case ProcessingStrategy.Lite: return LocalizationStrategy.Vega;
				case ProcessingStrategy.YoloLocalization: return LocalizationStrategy.Rigel;
				default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}

		/// <summary>
		/// Relative and Pixel have the same names on both sides, but the enums are separate types
		/// and may have different underlying values, so the mapping goes by name.
		/// </summary>
		public static ZoneSizeMode FromInternal(this PlateSizeMode mode)
        {
			switch (mode)
			{
				case PlateSizeMode.Relative: return ZoneSizeMode.Relative;
				case PlateSizeMode.Pixel: return ZoneSizeMode.Pixel;
				default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
			}
		}

        public static PlateSizeMode ToInternal(this ZoneSizeMode mode)
        {
			switch (mode)
			{
				case ZoneSizeMode.Relative: return PlateSizeMode.Relative;
				case ZoneSizeMode.Pixel: return PlateSizeMode.Pixel;
				default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
			}
		}

        /// <summary>
        /// The public and internal ZoneSearchMethod have the same name, so the internal one is
        /// qualified through the Algorithms alias.
        /// </summary>
        public static ZoneSearchMethod FromInternal(this Algorithms.ZoneSearchMethod method)
        {
			switch (method)
			{
				case Algorithms.ZoneSearchMethod.FirstGood: return ZoneSearchMethod.FirstGood;
				case Algorithms.ZoneSearchMethod.ProcessAll: return ZoneSearchMethod.ProcessAll;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}
		public static Algorithms.ZoneSearchMethod ToInternal(this ZoneSearchMethod method)
		{
			switch (method)
			{
				case ZoneSearchMethod.FirstGood: return Algorithms.ZoneSearchMethod.FirstGood;
				case ZoneSearchMethod.ProcessAll: return Algorithms.ZoneSearchMethod.ProcessAll;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		public static RecognitionMethod FromInternal(this Algorithms.RecognitionMethod method)
        {
			switch (method)
			{
				// The internal SystemStandard member corresponds to the public Standard member.
				case Algorithms.RecognitionMethod.SystemStandard: return RecognitionMethod.Standard;
				case Algorithms.RecognitionMethod.LPRNet: return RecognitionMethod.LPRNet;
				case Algorithms.RecognitionMethod.StandardAndLPRNet: return RecognitionMethod.StandardAndLPRNet;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}
		public static Algorithms.RecognitionMethod ToInternal(this RecognitionMethod method)
		{
			switch (method)
			{
				case RecognitionMethod.Standard: return Algorithms.RecognitionMethod.SystemStandard;
				case RecognitionMethod.LPRNet: return Algorithms.RecognitionMethod.LPRNet;
				case RecognitionMethod.StandardAndLPRNet: return Algorithms.RecognitionMethod.StandardAndLPRNet;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		public static VehicleDetectionType FromInternal(this Algorithms.VehicleDetectionType method)
		{
			switch(method)
			{
				case Algorithms.VehicleDetectionType.MotionDetectionStrategy:
					{
						return VehicleDetectionType.MotionDetectionStrategy;
					}
				case Algorithms.VehicleDetectionType.OpenVinoVehicleDetectionStrategy:
					{
						return VehicleDetectionType.OpenVinoVehicleDetectionStrategy;
					}
				case Algorithms.VehicleDetectionType.CombineVehicleDetectionStrategy:
					{
						return VehicleDetectionType.CombineVehicleDetectionStrategy;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		public static Algorithms.VehicleDetectionType ToInternal(this VehicleDetectionType method)
		{
			switch (method)
			{
				case VehicleDetectionType.MotionDetectionStrategy:
					{
						return Algorithms.VehicleDetectionType.MotionDetectionStrategy;
					}
				case VehicleDetectionType.OpenVinoVehicleDetectionStrategy:
					{
						return Algorithms.VehicleDetectionType.OpenVinoVehicleDetectionStrategy;
					}
				case VehicleDetectionType.CombineVehicleDetectionStrategy:
					{
						return Algorithms.VehicleDetectionType.CombineVehicleDetectionStrategy;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		/// <summary>
		/// Member names differ here: Standard maps to QuadWarp and Fast maps to FastQuadWarp.
		/// </summary>
		public static QuadWarpType FromInternal(this Algorithms.QuadWarpType method)
		{
			switch (method)
			{
				case Algorithms.QuadWarpType.Standard:
					{
						return QuadWarpType.QuadWarp;
					}
					case Algorithms.QuadWarpType.Fast:
					{
						return QuadWarpType.FastQuadWarp;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		public static Algorithms.QuadWarpType ToInternal(this QuadWarpType method)
		{
			switch (method)
			{
				case QuadWarpType.QuadWarp:
					{
						return Algorithms.QuadWarpType.Standard;
					}
				case QuadWarpType.FastQuadWarp:
					{
						return Algorithms.QuadWarpType.Fast;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		/// <summary>
		/// All four confidence modes map by name. A new mode with no case throws
		/// ArgumentOutOfRangeException at run time.
		/// </summary>
		public static ConfidenceCalcType FromInternal(this Algorithms.ConfidenceCalcType method)
		{
			switch(method)
			{
				case Algorithms.ConfidenceCalcType.Standard:
					{
						return ConfidenceCalcType.Standard;
					}
				case Algorithms.ConfidenceCalcType.Multiplied:
					{
						return ConfidenceCalcType.Multiplied;
					}
				case Algorithms.ConfidenceCalcType.MultipliedAverage:
					{
						return ConfidenceCalcType.MultipliedAverage;
					}
				case Algorithms.ConfidenceCalcType.Average:
					{
						return ConfidenceCalcType.Average;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		public static Algorithms.ConfidenceCalcType ToInternal(this ConfidenceCalcType method)
		{
			switch (method)
			{
				case ConfidenceCalcType.Standard:
					{
						return Algorithms.ConfidenceCalcType.Standard;
					}
				case ConfidenceCalcType.Multiplied:
					{
						return Algorithms.ConfidenceCalcType.Multiplied;
					}
				case ConfidenceCalcType.MultipliedAverage:
					{
						return Algorithms.ConfidenceCalcType.MultipliedAverage;
					}
				case ConfidenceCalcType.Average:
					{
						return Algorithms.ConfidenceCalcType.Average;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}
	}
}
