using System;
using Dalledor.Framework;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Algorithms;

namespace Recar2
{
	/// <summary> Класс, хранящий информацию о регистрационном знаке. </summary>
	public class PlateNumber
	{
		/// <summary> Решение алгоритма, из которого создан данный объект. </summary>
		protected readonly Decision _decision;

		/// <summary> Номер транспортного средства. </summary>
		public string Text
		{
			get
			{
				// Every property reads the stored decision on each access rather than a copy taken
				// at construction.
				return _decision.Plate.Number;
			}
		}

		/// <summary> Тип номера. </summary>
		public String NumberType
		{
			get
			{
				// A missing stencil is reported as an empty string, never null.
				return _decision.Plate.Stencil ?? String.Empty;
			}
		}

		/// <summary> Позиция регистрационного знака на изображении. </summary>
		public Rectangle Zone
		{
			get
			{
				if (_decision.Plate.Bounds == null)
				{
					// Missing bounds give an empty rectangle. Otherwise the plate's points are
					// turned into a rectangle.
					return Rectangle.Empty;
				}

				return _decision.Plate.Bounds.ToBoundedRectangle();
			}
		}

		/// <summary> Метка времени для кадра, из которого распознан номер. </summary>
		public DateTime BestFrameTimeStamp
		{
			get
			{
				return _decision.BestFrame.Data.Timestamp;
			}
		}

		/// <summary> Коэффициент надежности распознавания в диапазоне от 0 до 1 включительно. </summary>
		public Double Reliability
		{
			get
			{
				return _decision.Confidence;
			}
		}

		/// <summary> Инициализирует новый экземпляр типа <see cref="PlateNumber"/></summary>
		/// <param name="decision"> Решение алгоритма, из которого создаётся данный объект. </param>
		internal PlateNumber(Decision decision)
		{
			// A null decision is rejected, so the getters never dereference a null _decision.
			Argument.IsNotNull(decision, "decision");
			_decision = decision;
		}

		/// <summary> Возвращает <see cref="System.String"/>, содержащий полное описание этого объекта. </summary>
		/// <returns> <see cref="System.String"/>, содержащий полное описание этого объекта. </returns>
		public override String ToString()
		{
			// Returns only the plate text.
			return Text;
		}
	}
}
