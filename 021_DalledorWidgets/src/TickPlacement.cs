using System.Collections.Generic;

namespace Dalledor.Widgets
{
	/// <summary>
	/// Represents a static class with support methods for ITickPlacement interface.
	/// </summary>
	public static class TickPlacement
	{
		#region private classes

		/// <summary>
		/// Yields one tick at a fixed value, and nothing when the value lies outside the minimum to
		/// maximum range, both ends included.
		/// </summary>
		private class ExactTickImpl : ITickPlacement
		{
			public ExactTickImpl(decimal value, bool isBig)
			{
				Value = value;
				IsBig = isBig;
			}

			private decimal Value { get; }

			private bool IsBig { get; }

			public IEnumerable<TrackTick> GetTicks(decimal minimum, decimal maximum, int width)
			{
				if (Value >= minimum && Value <= maximum)
				{
					yield return new TrackTick(Value, IsBig);
				}
			}
		}

		private class MinimumTickImpl : ITickPlacement
		{
			public MinimumTickImpl(bool isBig)
			{
				IsBig = isBig;
			}

			private bool IsBig { get; }

			/// <summary>
			/// Always yields exactly one tick at the range minimum; width is not used.
			/// </summary>
			public IEnumerable<TrackTick> GetTicks(decimal minimum, decimal maximum, int width)
			{
				yield return new TrackTick(minimum, IsBig);
			}
		}

		private sealed class MaximumTickImpl : ITickPlacement
		{
			public MaximumTickImpl(bool isBig)
			{
				IsBig = isBig;
			}

			private bool IsBig { get; }

			public IEnumerable<TrackTick> GetTicks(decimal minimum, decimal maximum, int width)
			{
				yield return new TrackTick(maximum, IsBig);
			}
		}

		private sealed class EveryTickImpl : ITickPlacement
		{
			public EveryTickImpl(decimal step, bool isBig)
			{
				Step = step;
				IsBig = isBig;
			}

			public decimal Step { get; }

			public bool IsBig { get; }

			public IEnumerable<TrackTick> GetTicks(decimal minimum, decimal maximum, int width)
			{
				// Ticks start at the first multiple of Step that is not below minimum. Example:
				// step 10, minimum 15 gives 10, then 20, and stops before maximum.
				var value = decimal.Floor(minimum / Step) * Step;

				while (value < minimum)
				{
					value += Step;
				}

				// Maximum is excluded, so add a Maximum placement to get a tick at the end. Step
				// must be positive, or the loop does not end.
				while (value < maximum)
				{
					yield return new TrackTick(value, IsBig);

					value += Step;
				}
			}
		}

		/// <summary>
		/// Yields the ticks of each placement in order, skipping null entries; duplicates across
		/// placements are not removed.
		/// </summary>
		private sealed class CompositeTickPlacement : ITickPlacement
		{
			public CompositeTickPlacement(ITickPlacement[] placements)
			{
				Placements = placements;
			}

			private ITickPlacement[] Placements { get; }

			public IEnumerable<TrackTick> GetTicks(decimal minimum, decimal maximum, int width)
			{
				foreach (var placement in Placements)
				{
					if (placement == null) continue;

					foreach (var tick in placement.GetTicks(minimum, maximum, width))
					{
						yield return tick;
					}
				}
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Places tick on zero position.
		/// </summary>
		/// <param name="isBig">True - ticks are big, false - ticks are small.</param>
		/// <returns>New <see cref="ITickPlacement"/> instance.</returns>
		public static ITickPlacement Zero(bool isBig = true)
		{
			return new ExactTickImpl(0M, isBig);
		}

		/// <summary>
		/// Places tick on specified value position.
		/// </summary>
		/// <param name="value">Tick value.</param>
		/// <param name="isBig">True - ticks are big, false - ticks are small.</param>
		/// <returns>New <see cref="ITickPlacement"/> instance.</returns>
		public static ITickPlacement Value(decimal value, bool isBig = true)
		{
			return new ExactTickImpl(value, isBig);
		}

		/// <summary>
		/// Places tick on minimum position.
		/// </summary>
		/// <param name="isBig">True - ticks are big, false - ticks are small.</param>
		/// <returns>New <see cref="ITickPlacement"/> instance.</returns>
		public static ITickPlacement Minimum(bool isBig = true)
		{
			return new MinimumTickImpl(isBig);
		}

		/// <summary>
		/// Places tick on maximum position.
		/// </summary>
		/// <param name="isBig">True - ticks are big, false - ticks are small.</param>
		/// <returns>New <see cref="ITickPlacement"/> instance.</returns>
		public static ITickPlacement Maximum(bool isBig = true)
		{
			return new MaximumTickImpl(isBig);
		}

		/// <summary>
		/// Places ticks every specified step.
		/// </summary>
		/// <param name="step">Step value.</param>
		/// <param name="isBig">True - ticks are big, false - ticks are small.</param>
		/// <returns>New <see cref="ITickPlacement"/> instance.</returns>
		public static ITickPlacement Every(decimal step, bool isBig = false)
		{
			return new EveryTickImpl(step, isBig);
		}

		/// <summary>
		/// Combines placements into placement list.
		/// </summary>
		/// <param name="placements">Source placements.</param>
		/// <returns>New *or* source <see cref="ITickPlacement"/> instance (depending on placement count).</returns>
		public static ITickPlacement Combine(params ITickPlacement[] placements)
		{
			// Returns null for no placements, and a single placement is returned as is instead of
			// wrapped.
			if (placements == null || placements.Length <= 0) return null;
			if (placements.Length == 1) return placements[0];

			return new CompositeTickPlacement(placements);
		}

		#endregion
	}
}
