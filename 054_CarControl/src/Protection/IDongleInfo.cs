/*
 * Exposes the id of a protection dongle.
 */
namespace CarControl.Protection
{
    public interface IDongleInfo
    {
    	string DongleId
    	{
    		get;
    	}
    }
}
