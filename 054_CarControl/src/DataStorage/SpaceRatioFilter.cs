/*
 * Filters by a space ratio compared using a condition sign, and the ratio must not be negative.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class SpaceRatioFilter : IFilter
    {
        public double SpaceRation { get; }
        public ConditionSign ConditionSign { get; }

        public SpaceRatioFilter(double spaceRation, ConditionSign conditionSign)
        {
            // A ratio of 0 is accepted, and any negative value is rejected before a property is
            // set.
            Verify.Argument.IsInRange(spaceRation >= 0d, nameof(spaceRation));
            SpaceRation = spaceRation;
            this.ConditionSign = conditionSign;
        }
    }
}
