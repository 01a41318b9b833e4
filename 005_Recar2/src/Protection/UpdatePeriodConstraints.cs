/*
 * Describes an update period by begin and end dates; a MinValue date on either side normalizes
 * both dates to MinValue, which matches the Unlimited value. Equality and hashing use the
 * normalized dates.
 */
using System;
using System.ComponentModel;
using Dalledor.Verify;

namespace Recar2.Protection
{
	//=========================================================================
	internal sealed class UpdatePeriodConstraints : IEquatable<UpdatePeriodConstraints>
	{
		//---------------------------------------------------------------------
		public static readonly UpdatePeriodConstraints Unlimited =
			new UpdatePeriodConstraints(DateTime.MinValue, DateTime.MinValue);

		//---------------------------------------------------------------------
		[Description("Дата начала периода обновления.")]
		public DateTime BeginDate { get; }

		//---------------------------------------------------------------------
		[Description("Дата окончания периода обновления.")]
		public DateTime EndDate { get; }

		//---------------------------------------------------------------------
		public UpdatePeriodConstraints(DateTime beginDate, DateTime endDate)
		{
			// Checked before normalization, so a begin later than end throws even if one side
			// would later be reset.
			Argument.IsTrue(beginDate <= endDate, nameof(beginDate));

			AdjustConstraints(ref beginDate, ref endDate);

			BeginDate = beginDate;
			EndDate = endDate;
		}

		//---------------------------------------------------------------------
		private static void AdjustConstraints(ref DateTime beginDate, ref DateTime endDate)
		{
			// Because begin cannot exceed end, only begin can be MinValue on its own: begin
			// MinValue with a real end date yields MinValue for both, dropping that end date.
			if (beginDate == DateTime.MinValue || endDate == DateTime.MinValue)
				beginDate = endDate = DateTime.MinValue;
		}

		//---------------------------------------------------------------------
		public bool Equals(UpdatePeriodConstraints other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// A period built with begin MinValue and any end date therefore equals Unlimited.
			return BeginDate == other.BeginDate &&
			       EndDate == other.EndDate;
		}

		//---------------------------------------------------------------------
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// Objects that are not UpdatePeriodConstraints are never equal.
			return obj is UpdatePeriodConstraints upc && Equals(upc);
		}

		//---------------------------------------------------------------------
		public override int GetHashCode() =>
			BeginDate.GetHashCode() * 397 ^ EndDate.GetHashCode();

		//---------------------------------------------------------------------
		public override string ToString() =>
			$"Begin: {BeginDate}, End: {EndDate}";
	}
}
