/*
 * Supplies IConfigurationUI for an image source; the lambda captures the source, so the subclass's
 * CreateSetupControl runs only when the service is asked for a control.
 */
using System.Diagnostics.CodeAnalysis;

using Dalledor.Setup;

namespace Dalledor.Video.Services
{
    public abstract class ConfigurationUIExtension<T> : ImageSourceExtension<T, IConfigurationUI>
        where T : class, IImageSource
    {
        protected sealed override IConfigurationUI CreateService(T imageSource)
        {
            return new ConfigurationUI(() => CreateSetupControl(imageSource));
        }

        protected abstract ISetupControl CreateSetupControl(T imageSource);
    }
}
