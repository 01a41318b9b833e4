/*
 * Holds the analytics service address and two support flags as read-only values that the
 * constructor stores without any checks.
 */
using System;

namespace Dalledor.Onvif
{
    public class AnalyticsCapabilities
    {
        public AnalyticsCapabilities(Uri address, bool ruleSupport, bool analyticsModuleSupport)
        {
            Address = address;
            RuleSupport = ruleSupport;
            AnalyticsModuleSupport = analyticsModuleSupport;
        }

        public Uri Address { get; }
        public bool RuleSupport { get; }
        public bool AnalyticsModuleSupport { get; }
    }
}
