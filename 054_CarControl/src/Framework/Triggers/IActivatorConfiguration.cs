namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Settings of a trigger activator, stored with the trigger.
    /// </summary>
    public interface IActivatorConfiguration : IConfiguration
    {
    }

    /// <summary>
    /// Settings of a trigger condition, stored with the trigger.
    /// </summary>
    public interface IConditionConfiguration : IConfiguration
    {
    }

    /// <summary>
    /// Settings of a trigger action, stored with the trigger.
    /// </summary>
    public interface IActionConfiguration : IConfiguration
    {
    }
}
