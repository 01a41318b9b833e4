/*
 * Extends the configurable factory with a localized display name, a System.Type and a setup
 * control. The setup control is built for a given configuration, so the setup control and Create
 * work from the same configuration object.
 */
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Framework
{
    public interface IFactory<out TProduct, TConfiguration, out TSetupControl> : IFactory<TProduct, TConfiguration>, INamed 
        where TProduct: class
        where TConfiguration: class
        where TSetupControl: class
    {
        IStringSource DisplayName { get; }

        System.Type Type { get; }
        
        TSetupControl CreateSetupControl(TConfiguration configuration);
    }
}
