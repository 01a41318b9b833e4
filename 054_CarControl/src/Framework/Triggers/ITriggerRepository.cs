using System;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Набор экземпляров <see cref="ITrigger"/>,
    /// с которыми работает система.
    /// </summary>
    public interface ITriggerRepository : IRepository<ITrigger>
    {
        /// <summary>
        /// TriggersChanged is raised when the set of triggers changes, and TriggerActivated when a
        /// trigger fires.
        /// </summary>
        event EventHandler<EventArgs> TriggersChanged;

        event EventHandler<EventArgs> TriggerActivated;
    }
}
