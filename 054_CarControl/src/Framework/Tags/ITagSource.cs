/*
 * Tag sources and their factories. A source holds its configuration and the factory that made it,
 * states its usage, reports a nullable boolean state and raises a change event. The factory binds
 * the generic configurable factory to tag source configurations and setup controls and adds a menu
 * icon. The factory repository exposes a non-null DefaultFactory.
 */
using System;
using System.Drawing;
using Dalledor;

namespace CarControl.Framework.Tags
{
    public interface ITagSource
    {
        [NotNull]
        ITagSourceConfiguration Configuration { get; }

        [NotNull]
        ITagSourceFactory Factory { get; }

        TagSourceUsage Usage { get; }

        bool SupportsSetValue { get; }

        event EventHandler<TagSourceValueChangedEventArgs> TagSourceValueChanged;

        /// <summary>
        /// GetState returns bool?, so a source can report no state at all; callers must handle null
        /// separately from false.
        /// </summary>
        [IsMayNotHaveValue]
        bool? GetState();

        void SetState(bool state);

    }

    /// <summary>
    /// None is the first member, so it is also default(TagSourceUsage).
    /// </summary>
    public enum TagSourceUsage
    {
        None,
        Variable,
        DeviceInput,
        DeviceOutput
    }

    public interface ITagSourceFactoriesRepository : IRepository<ITagSourceFactory>
    {
        [NotNull]
        ITagSourceFactory DefaultFactory { get; }
    }

    public interface ITagSourceFactory : IFactory<ITagSource, ITagSourceConfiguration, IConfigurableControl>, INamed
    {
        [NotNull]
        Image MenuIcon { get; }
    }
}
