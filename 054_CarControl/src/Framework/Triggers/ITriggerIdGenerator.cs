namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Issues the identifiers of new triggers.
    /// </summary>
    public interface ITriggerIdGenerator : IIdGenerator<string>
    {
    }
}
