/*
 * Exposes the current user.
 */
using CarControl.DataStorage;

namespace CarControl.Users
{
    public interface IUserService
    {
    	IUser CurrentUser
    	{
    		get;
    	}
    }
}
