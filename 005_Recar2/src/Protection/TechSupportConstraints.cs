/*
 * Describes a tech support kind with its begin and end dates and normalizes them on construction,
 * so instances built from equivalent inputs compare and hash the same. Equality compares the kind
 * and both dates. NoTechSupport is a static instance with MinValue dates.
 */
using System;
using System.ComponentModel;
using Dalledor.Verify;

namespace Recar2.Protection
{
	//=========================================================================
	internal sealed class TechSupportConstraints : IEquatable<TechSupportConstraints>
	{
		//---------------------------------------------------------------------
		public static readonly TechSupportConstraints NoTechSupport =
			new TechSupportConstraints(TechSupportKind.NoTechSupport, DateTime.MinValue, DateTime.MinValue);

		//---------------------------------------------------------------------
		[Description("Вид техподдержки.")]
		public TechSupportKind TechSupportKind { get; }

		//---------------------------------------------------------------------
		[Description("Дата начала периода техподдержки.")]
		public DateTime BeginDate { get; }

		//---------------------------------------------------------------------
		[Description("Дата окончания периода техподдержки.")]
		public DateTime EndDate { get; }

		//---------------------------------------------------------------------
		public TechSupportConstraints(TechSupportKind techSupportKind, DateTime beginDate, DateTime endDate)
		{
			// The order check runs on the raw dates, before normalization.
			Argument.IsTrue(beginDate <= endDate, nameof(beginDate));

			AdjustConstraints(ref techSupportKind, ref beginDate, ref endDate);

			TechSupportKind	= techSupportKind;
			BeginDate	= beginDate;
			EndDate	= endDate;
		}

		//---------------------------------------------------------------------
		private static void AdjustConstraints(ref TechSupportKind techSupportKind, ref DateTime beginDate, ref DateTime endDate)
		{
			// NoTechSupport always ends up with both dates set to MinValue, whatever was passed.
			if (techSupportKind == TechSupportKind.NoTechSupport)
			{
				beginDate = endDate = DateTime.MinValue;
				return;
			}

			// A MinValue date means no support: any other kind with begin MinValue and a later end
			// date becomes NoTechSupport with both dates MinValue.
			if (beginDate == DateTime.MinValue || endDate == DateTime.MinValue)
			{
				beginDate = endDate = DateTime.MinValue;
				techSupportKind = TechSupportKind.NoTechSupport;
				return;
			}

			// Since begin cannot exceed end, this fires whenever end is MaxValue, and begin is
			// then raised to MaxValue too.
			if (beginDate == DateTime.MaxValue || endDate == DateTime.MaxValue)
				beginDate = endDate = DateTime.MaxValue;
		}

		//---------------------------------------------------------------------
		public bool Equals(TechSupportConstraints other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Compares the normalized fields, so two instances given different raw dates may still
			// be equal.
			return TechSupportKind == other.TechSupportKind &&
			       BeginDate == other.BeginDate &&
			       EndDate == other.EndDate;
		}

		//---------------------------------------------------------------------
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			return obj is TechSupportConstraints tsc && Equals(tsc);
		}

		//---------------------------------------------------------------------
		public override int GetHashCode() =>
			((TechSupportKind.GetHashCode() * 397) ^ BeginDate.GetHashCode()) * 397 ^ EndDate.GetHashCode();

		//---------------------------------------------------------------------
		public override string ToString() =>
			$"Kind: {TechSupportKind}, Begin: {BeginDate}, End: {EndDate}";
	}
}
