using System;

namespace CarControl.DataStorage
{
	/// <summary>
	/// Represents timestamps of detection
	/// </summary>
	public struct DetectionTimestamps
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DetectionTimestamps"/> struct where all timestamps are the same
		/// </summary>
		/// <param name="bestFrame">Moment of best frame detection</param>
		public DetectionTimestamps(DateTime bestFrame)
		{
			// All three moments share one value, so callers that know only a single detection time
			// still get a complete set.
			FirstFrame = bestFrame;
			BestFrame = bestFrame;
			LastFrame = bestFrame;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DetectionTimestamps"/> struct
		/// </summary>
		/// <param name="firstFrame">Moment of first Frame</param>
		/// <param name="bestFrame">Moment of best frame detection</param>
		/// <param name="lastFrame">Moment of last frame</param>
		public DetectionTimestamps(DateTime firstFrame, DateTime bestFrame, DateTime lastFrame)
		{
			// The order of the three moments is not checked, so a first frame later than the last
			// is accepted as given.
			FirstFrame = firstFrame;
			BestFrame = bestFrame;
			LastFrame = lastFrame;
		}

		/// <summary>
		/// The moment when first frame was detected
		/// </summary>
		public DateTime FirstFrame { get; }

		/// <summary>
		/// The best frame time stamp
		/// </summary>
		public DateTime BestFrame { get; }

		/// <summary>
		/// The last frame the moment when last frame was detected
		/// </summary>
		public DateTime LastFrame { get; }

		/// <summary>
		/// Returns a string that represents the timestamp.
		/// </summary>
		/// <returns>
		/// A string that represents the timestamp.
		/// </returns>
		public override string ToString()
		{
			// When all three moments match, only the single value is printed; otherwise the best
			// frame sits in brackets between first and last, e.g. "(t1 - [t2] - t3)".
			if (FirstFrame == BestFrame && BestFrame == LastFrame)
			{
				return BestFrame.ToString();
			}

			return $"({FirstFrame} - [{BestFrame}] - {LastFrame})";
		}
	}
}
