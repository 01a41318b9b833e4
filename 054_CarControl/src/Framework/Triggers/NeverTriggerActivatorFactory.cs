/*
 * An activator configuration with no state, where loading, saving and resetting all do nothing,
 * paired with a factory named "Never" that builds NeverTriggerActivator instances and their setup
 * control.
 */
using System;
using CarControl.Triggers.Framework.Activator;
using Dalledor.Storage;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Конфигурация активатора триггера, который никогда не срабатывает.
    /// </summary>
    internal class NeverTriggerActivatorConfiguration : IActivatorConfiguration
    {
        /// <inheritdoc />
        public string Name
        {
            // A fixed name that is the same for every instance.
            get { return "NeverTriggerActivatorConfiguration"; }
        }

        /// <inheritdoc />
        public void Load(IObjectStorageReader reader)
        {
        }

        /// <inheritdoc />
        public void Save(IObjectStorageWriter writer)
        {
        }

        /// <inheritdoc />
        public void SetDefaults()
        {
        }
    }

    /// <summary>
    /// Фабрика активаторов триггеров, которые никогда не срабатывают.
    /// </summary>
    public class NeverTriggerActivatorFactory : ActivatorFactoryBase
    {
        /// <inheritdoc />
        public override String Name => "Never";

        /// <inheritdoc />
        public override Type ActivatorType => typeof(NeverTriggerActivator);

        /// <inheritdoc />
        public override IActivator CreateActivator(IActivatorConfiguration configuration)
        {
            // The factory passes itself and the given configuration to the activator unchanged.
            return new NeverTriggerActivator(this, configuration);
        }

        /// <inheritdoc />
        public override IActivatorConfiguration CreateDefaultConfiguration()
        {
            // A new stateless configuration is returned on each call.
            return new NeverTriggerActivatorConfiguration();
        }

        /// <inheritdoc />
        public override IConfigurableControl CreateSetupControl(IActivatorConfiguration configuration)
        {
            // The configuration argument is not used here, and each call creates a new setup
            // control.
            return new global::CarControl.Triggers.Framework.Activator.NeverTriggerActivatorControl();
        }
    }
}
