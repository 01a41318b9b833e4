/*
 * Reports whether notifications may be shown; SuppressNotifications returns an IDisposable whose
 * disposal ends the suppression.
 */
using System;

namespace CarControl.Services
{
    public interface INotificationsSuppressor 
    {
    	bool CanShowNotifications
    	{
    		get;
    	}

    	IDisposable SuppressNotifications();
    }
}
