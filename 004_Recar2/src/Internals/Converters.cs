/*
 * Translates enumeration values one to one between the public Recar2 types and the like-named
 * types of Recar2.Algorithms, with a FromInternal and a ToInternal method for each enum. Each
 * method is a switch that returns the member of the same name on the other side; any value without
 * a case, such as a number cast to the enum, throws ArgumentOutOfRangeException carrying that
 * value, so adding a member to either enum needs a new case in both directions.
 */
using Recar2.Algorithms;
using System;

namespace Internals
{
	using Recar2;
	using Algorithms = Recar2.Algorithms;

	/// <summary>
	/// Because using Recar2 sits inside the namespace, it is searched before the file-level usings,
	/// so an unqualified name found in both namespaces means the Recar2 type and the internal type
	/// has to be reached through the Algorithms alias, as in the ZoneSearchMethod pair.
	/// </summary>
	internal static class Converters
	{
        /// <summary>
        /// The two sides are separate types, so the pairing is fixed here. For example Lite maps
        /// to Lite and back.
        /// </summary>
        public static ProcessingStrategy FromInternal(LocalizationStrategy value)
        {
			switch (value)
			{
				case LocalizationStrategy.PreLocalization: return ProcessingStrategy.PreLocalization;
				case LocalizationStrategy.Lite: return ProcessingStrategy.Lite;
				case LocalizationStrategy.YoloLocalization: return ProcessingStrategy.YoloLocalization;
				default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}

        /// <summary>
        /// Inverse of the method above: ProcessingStrategy.YoloLocalization yields
        /// LocalizationStrategy.YoloLocalization.
        /// </summary>
        public static LocalizationStrategy ToInternal(ProcessingStrategy value)
        {
			switch (value)
			{
				case ProcessingStrategy.PreLocalization: return LocalizationStrategy.PreLocalization;
				case ProcessingStrategy.Lite: return LocalizationStrategy.Lite;
				case ProcessingStrategy.YoloLocalization: return LocalizationStrategy.YoloLocalization;
				default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}

		/// <summary>
		/// Maps the internal plate size mode to the public zone size mode; Relative and Pixel are
		/// the only handled members.
		/// </summary>
		public static ZoneSizeMode FromInternal(PlateSizeMode mode)
        {
			switch (mode)
			{
				case PlateSizeMode.Relative: return ZoneSizeMode.Relative;
				case PlateSizeMode.Pixel: return ZoneSizeMode.Pixel;
				default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
			}
		}

        /// <summary>
        /// Inverse mapping; a value other than Relative or Pixel reaches the default branch and
        /// throws.
        /// </summary>
        public static PlateSizeMode ToInternal(ZoneSizeMode mode)
        {
			switch (mode)
			{
				case ZoneSizeMode.Relative: return PlateSizeMode.Relative;
				case ZoneSizeMode.Pixel: return PlateSizeMode.Pixel;
				default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
			}
		}

        /// <summary>
        /// Here both parameter and result are named ZoneSearchMethod; the alias picks the internal
        /// one as input and the unqualified name is the public result.
        /// </summary>
        public static ZoneSearchMethod FromInternal(Algorithms.ZoneSearchMethod method)
        {
			switch (method)
			{
				case Algorithms.ZoneSearchMethod.FirstGood: return ZoneSearchMethod.FirstGood;
				case Algorithms.ZoneSearchMethod.ProcessAll: return ZoneSearchMethod.ProcessAll;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}
		/// <summary>
		/// FirstGood and ProcessAll map back to the internal members of the same names.
		/// </summary>
		public static Algorithms.ZoneSearchMethod ToInternal(ZoneSearchMethod method)
		{
			switch (method)
			{
				case ZoneSearchMethod.FirstGood: return Algorithms.ZoneSearchMethod.FirstGood;
				case ZoneSearchMethod.ProcessAll: return Algorithms.ZoneSearchMethod.ProcessAll;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		public static RecognitionMethod FromInternal(Algorithms.RecognitionMethod method)
        {
			switch (method)
			{
				// The internal Standard member corresponds to the public Standard member.
				case Algorithms.RecognitionMethod.Standard: return RecognitionMethod.Standard;
				case Algorithms.RecognitionMethod.LPRNet: return RecognitionMethod.LPRNet;
				case Algorithms.RecognitionMethod.StandardAndLPRNet: return RecognitionMethod.StandardAndLPRNet;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}
		/// <summary>
		/// StandardAndLPRNet maps to the combined internal member, not to Standard or LPRNet alone.
		/// </summary>
		public static Algorithms.RecognitionMethod ToInternal(RecognitionMethod method)
		{
			switch (method)
			{
				case RecognitionMethod.Standard: return Algorithms.RecognitionMethod.Standard;
				case RecognitionMethod.LPRNet: return Algorithms.RecognitionMethod.LPRNet;
				case RecognitionMethod.StandardAndLPRNet: return Algorithms.RecognitionMethod.StandardAndLPRNet;
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		/// <summary>
		/// Each of the three detection strategies maps to the public member of the same name; the
		/// braces around the returns have no effect on the mapping.
		/// </summary>
		public static VehicleDetectionType FromInternal(Algorithms.VehicleDetectionType method)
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

		/// <summary>
		/// Inverse of the method above, for example CombineVehicleDetectionStrategy maps to the
		/// internal CombineVehicleDetectionStrategy.
		/// </summary>
		public static Algorithms.VehicleDetectionType ToInternal(VehicleDetectionType method)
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
		/// Member names match here: QuadWarp maps to QuadWarp and FastQuadWarp to FastQuadWarp.
		/// </summary>
		public static QuadWarpType FromInternal(Algorithms.QuadWarpType method)
		{
			switch (method)
			{
				case Algorithms.QuadWarpType.QuadWarp:
					{
						return QuadWarpType.QuadWarp;
					}
					case Algorithms.QuadWarpType.FastQuadWarp:
					{
						return QuadWarpType.FastQuadWarp;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		/// <summary>
		/// Inverse of the QuadWarpType mapping above; any other value throws.
		/// </summary>
		public static Algorithms.QuadWarpType ToInternal(QuadWarpType method)
		{
			switch (method)
			{
				case QuadWarpType.QuadWarp:
					{
						return Algorithms.QuadWarpType.QuadWarp;
					}
				case QuadWarpType.FastQuadWarp:
					{
						return Algorithms.QuadWarpType.FastQuadWarp;
					}
				default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
			}
		}

		/// <summary>
		/// Four members are mapped here, for example Multiplied to Multiplied and MultipliedAverage
		/// to MultipliedAverage, so the two similarly named members must not be swapped when cases
		/// are edited.
		/// </summary>
		public static ConfidenceCalcType FromInternal(Algorithms.ConfidenceCalcType method)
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

		/// <summary>
		/// Inverse mapping; a round trip such as
		/// FromInternal(ToInternal(ConfidenceCalcType.Average)) returns Average for each handled
		/// member.
		/// </summary>
		public static Algorithms.ConfidenceCalcType ToInternal(ConfidenceCalcType method)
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
