/*
 * Exposes trial license data as two Streams.
 */
using System.IO;

namespace CarControl.Protection
{
    public interface ITrialResources
    {
    	Stream License
    	{
    		get;
    	}

    	Stream Grdvd
    	{
    		get;
    	}
    }
}
