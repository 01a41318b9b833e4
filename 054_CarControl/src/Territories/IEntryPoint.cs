/*
 * Entry point given as a server, which is never null, plus a video channel id.
 */
using CarControl.DataStorage;
using Dalledor;

namespace CarControl.Territories
{
    public interface IEntryPoint
    {
    	[NotNull]
        IServer Server { get; }
        
        int VideoChannelId { get; }
    }
}
