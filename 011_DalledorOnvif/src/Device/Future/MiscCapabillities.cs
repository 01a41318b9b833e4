/*
 * Immutable wrapper around one optional auxiliary-commands string, which may be null.
 */
namespace Dalledor.Onvif.Device.Future
{
    public class MiscCapabillities
    {
        public string? AuxiliaryCommands { get; }
        
        public MiscCapabillities(string? auxiliaryCommands)
        {
            AuxiliaryCommands = auxiliaryCommands;
        }
    }
}
