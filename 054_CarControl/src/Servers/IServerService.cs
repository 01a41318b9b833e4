/*
 * Exposes the current server.
 */
using CarControl.DataStorage;

namespace CarControl.Servers
{
    public interface IServerService
    {
    	IServer CurrentServer
    	{
    		get;
    	}
    }
}
