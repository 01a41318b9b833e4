using Dalledor.Setup;

namespace Dalledor.Video.Services
{
    /// <summary>
    /// The service of an image source that makes the control to set it up.
    /// </summary>
    public interface IConfigurationUI
    {
        ISetupControl CreateSetupControl();
    }
}
