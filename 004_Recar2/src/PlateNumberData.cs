using System;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2
{
	/// <summary> Класс, хранящий информацию о регистрационном знаке. </summary>
	public sealed class PlateNumberData
	{
		/// <summary> Номер транспортного средства. </summary>
		public String Text
		{
			get;
			private set;
		}

		/// <summary> Тип номера. </summary>
		public String NumberType
		{
			get;
			private set;
		}

		/// <summary> Позиция регистрационного знака на изображении. </summary>
		public Rectangle Zone
		{
			get;
			private set;
		}

		/// <summary> Метка времени для кадра, из которого распознан номер. </summary>
		public DateTime BestFrameTimeStamp
		{
			get;
			private set;
		}

		/// <summary> Коэффициент надежности распознавания в диапазоне от 0 до 1 включительно. </summary>
		public Double Reliability
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the same fields as PlateNumber as fixed values. Nothing is checked, so text and
		/// type may be null and reliability is not range-checked.
		/// </summary>
		public PlateNumberData(String numberText, String numberType, Rectangle zone, DateTime bestFrameTimeStamp, double reliability)
		{
			this.Text = numberText;
			this.NumberType = numberType;
			this.Zone = zone;
			this.BestFrameTimeStamp = bestFrameTimeStamp;
			this.Reliability = reliability;
		}
	}
}
