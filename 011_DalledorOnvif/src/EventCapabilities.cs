/*
 * Describes the event service: its address and three flags for WS subscription policy, pull-point
 * and pausable subscription manager support. All values are set once in the constructor and none
 * is validated.
 */
using System;

namespace Dalledor.Onvif
{
    public class EventCapabilities
    {
        public EventCapabilities(
            Uri address,
            bool wsSubscriptionPolicySupport,
            bool wsPullPointSupport,
            bool wsPausableSubscriptionManagerInterfaceSupport)
        {
            Address = address;
            WSSubscriptionPolicySupport = wsSubscriptionPolicySupport;
            WSPullPointSupport = wsPullPointSupport;
            WSPausableSubscriptionManagerInterfaceSupport = wsPausableSubscriptionManagerInterfaceSupport;
        }

        public Uri Address { get; }
        public bool WSSubscriptionPolicySupport { get; }
        public bool WSPullPointSupport { get; }
        public bool WSPausableSubscriptionManagerInterfaceSupport { get; }
    }
}
