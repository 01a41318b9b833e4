/*
 * Holds a nullable new allowed period for a pass template.
 */
namespace CarControl.DataStorage
{
    public sealed class PassTemplateAllowedPeriodModification
    {
        public int? Value { get; set; } = null;
    }
}
