/*
 * Finds a protection dongle attached to this machine for a fixed product number and version,
 * checks that it still answers a cryptographic call, and reads its remaining time limit. It also
 * activates a trial licence from a file embedded in the assembly. MainForm calls
 * TryFoundTrialGuardant when it loads, which fills Expired for the form to read afterwards, and
 * calls ActivateTrial when the user asks for activation. Activation first copies the embedded
 * resource to a temporary file, because the activation call takes a file path.
 */
namespace Recar2.ActivateTrial
{
    using Dalledor;
    using Dalledor.AppUtility;
    using Dalledor.AppUtility.Guardant;
    using Dalledor.Diagnostics.Logs;
    using Dalledor.Verify;
    using Recar2.ActivateTrial.Properties;

    using System;
    using System.IO;
    using System.Reflection;
    using System.Security.AccessControl;
    using System.Threading.Tasks;


    /// <summary> The core. </summary>
    internal sealed class Core : IDisposable
    {
        #region Constants and Fields

        /// <summary> The log. </summary>
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Prefix added in front of every resource name, so "trial.sdk.grdvd" is looked up as
        /// "Recar2.ActivateTrial.Trial.trial.sdk.grdvd".
        /// </summary>
        private const string ResourcesRoot = @"Recar2.ActivateTrial.Trial.";

        /// <summary>
        /// Серийный номер для перевода TRIAL-ключа в PROMO
        /// </summary>
        private const string ActiveSerial = @"YOUR-TRIAL-ACTIVATION-SERIAL";

        /// <summary>
        /// Compared with GuardantException.ErrorCode in ActivateTrial, so that a refused
        /// re-activation becomes a ProtectionException with ActivationExpired.
        /// </summary>
        private const uint GrdSP_TrialReactivationExpired = 134u;

        #endregion

        #region Public Properties

        private static Assembly ResourcesAssembly { get; } = typeof(Core).Assembly;

        /// <summary>
        /// GetManifestResourceStream returns null when no resource has that name, and ActivateTrial
        /// turns that null into LicenseFileNotFound.
        /// </summary>
        private static Stream GetResourceStream(string resourceName)
        {
            return ResourcesAssembly.GetManifestResourceStream(ResourcesRoot + resourceName);
        }

        /// <summary> Gets the trial password. </summary>
        public Stream Grdvd => GetResourceStream("trial.sdk.grdvd");


        /// <summary> Gets or sets the number. </summary>
        public byte ProductNumber => 104;

        /// <summary> Gets or sets the version. </summary>
        public byte ProductVersion { get; } = 0;

        /// <summary>The Guardant key specific time to live.</summary>
        public TimeSpan Expired { get; private set; } = TimeSpan.Zero;

        #endregion

        #region Public Methods and Operators

        /// <inheritdoc />
        public void Dispose()
        {
        }


        /// <summary>
        /// Returns true when a local dongle is found and logged into. Expired is set only when the
        /// decrypt check passes. If the check fails, the method returns true at once and leaves
        /// Expired as it was, which is zero on a first call. A ProtectionException is rethrown
        /// after the dongle is disposed. Any other non-critical error is logged and gives false.
        /// </summary>
        public bool TryFoundTrialGuardant()
        {
            GuardantProtection gp= null;
            try
            {
                gp = TryGetGuardantProtection(this.ProductNumber, this.ProductVersion);

                if (gp != null)
                {
                    gp.Login(uint.MaxValue);
                    if (false == IsValidateAlgorithmTrialPeriod(gp))
                    {
                        return true;
                    }
                    else
                    {
                        Expired = gp.GetTimeLimit();
                    }
                }
            }
            catch (ProtectionException) // typically GrdSP_KeyNotFound
            {
                gp?.Dispose();
                throw;
            }

            catch (Exception exc) when (exc.IsCritical() == false)
            {
                Log.Error(@"Trial soft Guardant error.", exc);
                gp?.Dispose();
                gp = null;
            }
            // gp is still non-null only when a dongle was found and no non-critical exception was
            // caught.
            return gp != null;
        }


        /// <summary>
        /// Proxy name and password may be null, which the form passes when the proxy is off. The
        /// temporary file is deleted whether activation succeeds or fails.
        /// </summary>
        public void ActivateTrial(string proxyName, string proxyPassword)
        {
            // GetTempFileName creates an empty file, so opening it in Append mode writes the
            // resource from the start.
            var tmp = Path.GetTempFileName();
            try
            {
                using (Stream res = this.Grdvd ?? throw new ProtectionException(ProtectionErrorCode.LicenseFileNotFound))
                using (FileStream tmpFile = new FileStream(tmp, FileMode.Append))
                {
                    res.CopyTo(tmpFile);
                }
                GuardantSp.Activate(tmp, ActiveSerial, proxyName, proxyPassword);
                Log.Info(@"Activated success.");
            }
            catch (Dalledor.AppUtility.GuardantException exc) when (exc.ErrorCode == GrdSP_TrialReactivationExpired)
            {
                // Only the expired re-activation code is wrapped. Every other activation error
                // passes through unchanged.
                throw new ProtectionException(ProtectionErrorCode.ActivationExpired, exc);
            }
            finally
            {
                // Runs on both success and failure, so no copy of the licence file stays in the
                // temp folder.
                File.Delete(tmp);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Guardant algorithm is valid
        /// Use protection app when stopped driver GrdOs.
        /// This is happened after device manager. ProtectionService started, but driver is not activated.
        /// </summary>
        /// <param name="gp"></param>
        /// <returns>True if trial key is valid.</returns>
        private static bool IsValidateAlgorithmTrialPeriod(GuardantProtection gp)
        {
            // Decrypts a zeroed 16-byte block up to five times and waits one second after each
            // GuardantException. For example, two failures and then a success leave retry at 3 and
            // return true after about two seconds. Five failures reach 0 and return false after
            // about five seconds. Exceptions of any other type are not caught here.
            const int maxRetry = 5;
            var retry = maxRetry;
            while (retry > 0)
            {
                try
                {
                    gp.Decrypt(new byte[16]);
                }
                catch (GuardantException exc)
                {
                    retry--;
                    Log.Warn(string.Format(@"Guardant algorithm is broken. Retries remaining: {0}.", retry), exc);
                    Task.Delay(1000).Wait();
                    continue;
                }
                break;
            }
            if  (retry == 0) 
            {
                Log.Error(@"Guardant algorithm is broken.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches local keys only, unless allowRemoteKeys is set, which no call in this document
        /// does. When no active dongle is found the instance is disposed and null is returned.
        /// Otherwise the caller owns the returned instance and must dispose it.
        /// </summary>
        private static GuardantProtection TryGetGuardantProtection(byte programNumber, byte programVersion, bool allowRemoteKeys = false)
        {
            var gp = new GuardantProtection(new DongleSearchFilter { ProgramNumber = programNumber, Scope = allowRemoteKeys ? GuardantSearchScope.LocalAndChannelRemoteHaspKeys : GuardantSearchScope.Local, ProgramVersion = programVersion });
            if (gp.ActiveDongle != null)
                return gp;
            gp.Dispose();
            return null;
        }

        #endregion
    }
}
