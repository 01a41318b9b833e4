using System;

namespace CarControl.Events
{
    using Dalledor.Events;

    /// <summary>
    /// Occurs when a request for vehicle autoupdate is sent.
    /// </summary>
    public sealed class VehicleRegistrationLogAutoupdateRequestEvent :
        EventBase<VehicleRegistrationLogAutoupdateRequestEventArgs>
    {
    }

    /// <summary>
	/// Represents arguments for the <see cref="VehicleRegistrationLogAutoupdateRequestEvent"/>
	/// event.
	/// </summary>
	public sealed class VehicleRegistrationLogAutoupdateRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of <see cref="VehicleRegistrationLogAutoupdateRequestEventArgs"/>.
        /// </summary>
        /// <param name="value"></param>
        public VehicleRegistrationLogAutoupdateRequestEventArgs(bool value)
        {
            // True allows autoupdate of the registration log; false withholds it.
            Value = value;
        }

        /// <summary>
        /// Value indicating autoupdate permission.
        /// </summary>
        public bool Value { get; }
    }
}
