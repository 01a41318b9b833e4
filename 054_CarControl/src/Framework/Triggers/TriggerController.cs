using Dalledor;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Holds the trigger that <see cref="TriggerForm"/> edits.
    /// </summary>
    public sealed class TriggerController
    {
        public TriggerController([NotNull] ITrigger trigger)
        {
            Verify.Argument.IsNotNull(trigger, nameof(trigger));

            Trigger = trigger;
        }

        [NotNull]
        public ITrigger Trigger { get; }
    }
}
