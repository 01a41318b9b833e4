/*
 * A control that can produce an IConfiguration.
 */
namespace CarControl.Framework
{
    public interface IConfigurableControl
    {
        IConfiguration CreateConfiguration();
    }
}
