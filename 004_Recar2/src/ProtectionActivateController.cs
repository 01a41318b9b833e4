/*
 * Connects a protection component to the application's TrialDelegate. It serves licence data from
 * resources embedded in this assembly and reports fixed product number 104, version 0. It turns
 * the remaining trial time into Expired or Activated notifications and answers activation requests
 * by asking the delegate.
 */
using System;
using System.IO;
using System.Reflection;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Recar2.Core;
using Recar2.Protection;

namespace Recar2
{
    internal sealed class ProtectionActivateController : IProtectionActivateController
    {
        /// <summary>
        /// Prefix joined to each resource name, so "trial.sdk.lic" is looked up as
        /// "Recar2.Trial.Resources.trial.sdk.lic".
        /// </summary>
        private const string ResourcesRoot = "Recar2.Trial.Resources.";
        private const string ActiveSerial = "<ACTIVATION-SERIAL-NUMBER>";

        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private readonly TrialDelegate _trialDelegate;

        private static Assembly ResourcesAssembly => typeof(ProtectionActivateController).Assembly;

        /// <summary>
        /// Each read opens a new stream, and GetManifestResourceStream yields null when no resource
        /// has that name.
        /// </summary>
        public Stream License => GetResourceStream("trial.sdk.lic");

        public Stream Grdvd => GetResourceStream("trial.sdk.grdvd");

        public byte ProductNumber => 104;

        public byte ProductVersion => 0;

        public ProtectionActivateController(TrialDelegate trialDelegate)
        {
            Verify.Argument.IsNotNull(trialDelegate, nameof(trialDelegate));
            _trialDelegate = trialDelegate;
        }

        public void Expired(TimeSpan limitTime)
        {
            // Only an exactly zero span counts as expired; any other value, including a negative
            // one, is passed on as Activated. The delegate's return value is ignored here.
            if (limitTime == TimeSpan.Zero)
            {
                Log.Warn("Trial expired.");
                _trialDelegate(TrialState.Expired, TimeSpan.Zero);
            }
            else
            {
                // Days are rounded for the log only, so 2.6 days left logs as 3 while the delegate
                // still gets the exact span.
                Log.Debug($"Trial: {(int)Math.Round(limitTime.TotalDays)} days left.");
                _trialDelegate(TrialState.Activated, limitTime);
            }
        }

        public bool Activation(out string serialNumber, ref string proxyName, ref string proxyPassword)
        {
            serialNumber = string.Empty;

            // The delegate's answer alone decides activation. On false the serial stays empty, and
            // the proxy arguments are never changed on either path.
            if (_trialDelegate(TrialState.NonActivate, TimeSpan.Zero))
            {
                serialNumber = ActiveSerial;
                return true;
            }

            return false;
        }

        private static Stream GetResourceStream(string resourceName)
        {
            return ResourcesAssembly.GetManifestResourceStream(ResourcesRoot + resourceName);
        }
    }
}
