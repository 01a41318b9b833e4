using System.Collections.Generic;
using System.Linq;
using Recar2.Algorithms;

namespace Recar2
{
	/// <summary>
	/// Расширенные данные номера ТС.
	/// </summary>
	public sealed class ExtPlateNumber : PlateNumber
	{
		/// <summary>
		/// Направление движения ТС.
		/// </summary>
		public MovementDirection MovementDirection => (MovementDirection)_decision.MovementDirection;

		/// <summary>
		/// Таймкоды кадров видеоанализа.
		/// </summary>
		public IEnumerable<System.DateTime> FramesTimeStamps => _decision.Frames.Select(f => f.Timestamp);

		/// <summary>
		/// Лучший кадр.
		/// </summary>
		internal FrameInfo BestFrame => _decision.BestFrame;

		/// <summary>
		/// Frame and direction data are read from the decision each time they are accessed, not
		/// copied when the object is built.
		/// </summary>
		internal ExtPlateNumber(Decision decision) : base(decision)
		{
		}
	}
}
