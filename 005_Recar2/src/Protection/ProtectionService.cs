/*
 * Protects the application with a Guardant dongle and turns what it finds into a
 * LicenseConstraints object. Initialize can take a machine-wide mutex so that only one instance
 * runs. It then searches for a licensed, legacy, developer or trial dongle, in that order, and
 * builds constraints from the first hit. Most public properties read straight from those
 * constraints, so they expect Initialize to have succeeded. The dongle found is kept in _gp for
 * time limits, owner data and decoding, and its connect and disconnect events are passed on as
 * DongleInserted and DonglePulled. Dispose logs out of the dongle on a helper thread and releases
 * the mutex.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using Dalledor;
using Dalledor.AppUtility;
using Dalledor.AppUtility.Guardant;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using static Dalledor.Diagnostics.Logs.Tracing;
using Dalledor.Framework;
using Dalledor.Localization;
using Recar2.Core;
using Recar2.Models;
using File = System.IO.File;


namespace Recar2.Protection
{
	internal sealed class ProtectionService: IDisposable, IProtectionService
	{
		/// <summary>
		/// Raised through OnDongleRemoved when the held dongle reports a disconnect; the sender is
		/// this service and the arguments are always empty.
		/// </summary>
		public event EventHandler? DonglePulled;
		public event EventHandler? DongleInserted;

		/// <summary>
		/// Assigned only by Initialize from CheckGuardant, so it stays null while initialization is
		/// delayed or after it has failed.
		/// </summary>
		[CanBeNull]
		internal LicenseConstraints? LicenseConstraints { get; private set; }

		public int ImageProcessMinDuration => LicenseConstraints!.ImageProcessMinDuration;

		public TimeSpan TimeInterval => LicenseConstraints!.TimeInterval;

		public int ImageCountLimit => LicenseConstraints!.ImageCountLimit;

		public TimeSpan TrialTimeLimit
		{
			get
			{
				// Reads the remaining time limit from the dongle itself rather than from the
				// license, so it needs a held dongle.
				Verify.State.IsFalse(_gp == null, "Guardant is not initialized.");
				return _gp!.GetTimeLimit();
			}
		}

		/// <summary> Оставшаяся дата </summary>
		public TimeSpan LicenseLeftTime
		{
			get
			{
				// An EndAllowedDate of MinValue means the license has no end, reported as
				// MaxValue. Past ends clamp to zero: an end 10 days ahead gives about 10 days, and
				// an end 2 days ago gives Zero.
				var currentDate = LicenseConstraints!.EndAllowedDate;
				if(currentDate == DateTime.MinValue)
					return TimeSpan.MaxValue;
				var timeSpan = currentDate - DateTime.Now;
				return timeSpan < TimeSpan.Zero ? TimeSpan.Zero : timeSpan;
			}
		}

		public DateTime UpdatePeriodLimitDate => LicenseConstraints!.UpdatePeriodConstraints.EndDate;

		/// <summary>
		/// Follows the same rule as LicenseLeftTime: MinValue means unlimited, otherwise the
		/// difference to now, with negative results clamped to Zero; the pattern variable only
		/// names that difference so it can be reused.
		/// </summary>
		public TimeSpan UpdatePeriodLeftTime => UpdatePeriodLimitDate == DateTime.MinValue
			? TimeSpan.MaxValue
			: ( ( UpdatePeriodLimitDate - DateTime.Now ) is var txiUpdatePeriodLeftTimeSpan ) 
				&& ( txiUpdatePeriodLeftTimeSpan < TimeSpan.Zero )
					? TimeSpan.Zero : txiUpdatePeriodLeftTimeSpan;

		public TechSupportKind TechSupportKind => LicenseConstraints!.TechSupportConstraints.TechSupportKind;

		public DateTime TechSupportLimitDate => LicenseConstraints!.TechSupportConstraints.EndDate;

		/// <summary> Оставшаяся техподдержка </summary>
		public TimeSpan TechSupportLeftTime
		{
			get
			{
				// Here both MinValue and MaxValue mean an unlimited support period, whereas
				// LicenseLeftTime checks only MinValue.
				if(TechSupportLimitDate == DateTime.MinValue || TechSupportLimitDate == DateTime.MaxValue)
					return TimeSpan.MaxValue;
				var timeSpan = TechSupportLimitDate - DateTime.Now;
				return timeSpan < TimeSpan.Zero ? TimeSpan.Zero : timeSpan;
			}
		}

		public int ClientLimit => LicenseConstraints!.ClientLimit;

		public int IODeviceCountLimit => LicenseConstraints!.IODeviceCountLimit;

		public int LEDPanelsCountLimit => LicenseConstraints!.LedPanelsCountLimit;

		public int CardReaderCountLimit => LicenseConstraints!.CardReaderCountLimit;

		public int RfidReaderCountLimit => LicenseConstraints!.RfidReaderCountLimit;

		public int CheckpointCountLimit => LicenseConstraints!.CheckpointCountLimit;

		public int SmartCameraCountLimit => LicenseConstraints!.SmartCameraCountLimit;

		[Obsolete]
		public bool IsDemoVersion => LicenseConstraints!.IsDemoVersion;

		public bool IsSpecialTransportAvailable => LicenseConstraints!.IsSpecialTransportAvailable;

		public bool IsEnabledSpeedMeasure => LicenseConstraints!.IsEnabledSpeedMeasure;

		/// <summary>
		/// Null means there is no frame-rate cap; the stored FpsLimit is ignored while
		/// IsFpsLimitEnabled is false.
		/// </summary>
		public double? FpsLimit => LicenseConstraints!.IsFpsLimitEnabled ? LicenseConstraints!.FpsLimit : (double?)null;

		public bool IsInitialized { get; private set; }

		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Dongles whose firmware is at or below this version get the legacy path: the public key
		/// is read from raw memory, and owner-based channel overrides apply.
		/// </summary>
		private static readonly Version LegacyDongleFirmwareVersion = new(1, 0, 0, 0);

		/// <summary>
		/// Passed to Directory.GetFiles, and every file that matches in the license directory is
		/// tried.
		/// </summary>
		private const string LicenseFileMask = "recar*.lic";

		/// <summary> Код RECAR2 в программах сторожевого ключа </summary>
		private const int ProgramNumber = 2;

		/// <summary> Код разработчика в программах сторожевого ключа </summary>
		private const int DevNumber = 255;


		/// <summary>
		/// Prefixed with GlobalMutex in Initialize, so the name is shared across sessions on the
		/// machine.
		/// </summary>
		private const string MutexName = "RECAR2_2F13B318-3562-4BCF-A357-F85A36170F70";

		private static readonly ILog Log = LogManager.GetCurrentClassLog();

		/// <summary>
		/// Enables trial activation and the trial dongle search; when it is null, a missing dongle
		/// is reported as an error and nothing is activated.
		/// </summary>
		private readonly IProtectionActivateController? _protectionActivateController;
		private readonly ProgramKind _programKind;
		private readonly bool _allowRemoteDongles;
		private readonly bool _allowMultipleInstances;
		/// <summary>
		/// Set only at the very end of a successful CheckGuardant, and cleared by Dispose or by a
		/// failed Initialize.
		/// </summary>
		private GuardantProtection? _gp;
		/// <summary>
		/// Non-null only after Initialize has taken the single-instance mutex;
		/// GetVideoChannelsCount refuses to run without it.
		/// </summary>
		private Mutex? _mutexOnceInstance;
		private IDecoder? _decoder;
		private DongleCheckerThread? _dongleCheckerThread;


		private const string GlobalMutex = @"Global\";
		private const string LocalMutex = @"Local\";

		/// <summary>
		/// Guardant error code that ActivateTrial maps to ProtectionErrorCode.ActivationExpired.
		/// </summary>
		private const uint GrdSP_TrialReactivationExpired = 0x86;

		private readonly string? _licenseFileLocation;
		/// <summary>
		/// Set by DetectGuardantType during CheckGuardant; EncodeLicense and VerifySignature branch
		/// on it.
		/// </summary>
		private GuardantType _guardantType;

		/// <summary>
		/// Grace period added to the end of the update period before a build's commit date counts
		/// as too new.
		/// </summary>
		private const int UpdatePeriodGapInMonths = 1;
		private const int LegacyUpdatePeriodInYears = 1;


		/// <summary>
		/// Result of DetectGuardantType. NoLicense marks a dongle with the program number but no
		/// public key; License marks one that has a key.
		/// </summary>
		private enum GuardantType
		{
			Devel, // проект был подсоединён к разработческому ключу
			NoLicense,
			License,
			Trial
		}

		/// <summary>
		/// Loads this assembly's localized resources once, before the type is first used.
		/// </summary>
		static ProtectionService()
		{
			Locales.LoadFromAssembly(typeof(ProtectionService).Assembly);
		}

		/// <summary>
		/// Unless DelayInitialization is set, initializes at once, using the single-instance mutex
		/// unless AllowMultipleInstances is set. Any failure disposes the object before rethrowing,
		/// so neither a dongle session nor a mutex is left open.
		/// </summary>
		public ProtectionService(ProtectionServiceParameters parameters)
		{
			Verify.Argument.IsNotNull(parameters, nameof(parameters));
			_programKind = parameters.ProgramKind;
			_protectionActivateController = parameters.ProtectionActivateController;
			_allowRemoteDongles = parameters.AllowRemoteDongles;
			_licenseFileLocation = parameters.LicenseFileLocation ?? GetDefaultLicenseFileLocation();
			_allowMultipleInstances = parameters.AllowMultipleInstances;
			if(!parameters.DelayInitialization)
			{
				try
				{
					Initialize(singleInstance: !_allowMultipleInstances);
				}
				catch
				{
					Dispose();
					throw;
				}
			}
		}

		/// <summary>
		/// Leaves DelayInitialization and AllowMultipleInstances false, so it initializes at once
		/// with the single-instance mutex and the default license location.
		/// </summary>
		[Obsolete("Use ProtectionService(ProtectionServiceParameters)")]
		public ProtectionService(ProgramKind programKind, bool allowRemoteKeys = false, IProtectionActivateController? protectionActivateController = null)
			: this(new ProtectionServiceParameters
			{
				ProgramKind = programKind,
				AllowRemoteDongles = allowRemoteKeys,
				ProtectionActivateController = protectionActivateController
			})
		{
		}

		public void Dispose()
		{
			// The flag is set before any cleanup, so repeated or re-entrant calls return at once;
			// DeinitGuardant below may block for up to two seconds.
			if(IsDisposed)
				return;
			IsDisposed = true;

			if(_dongleCheckerThread != null)
			{
				_dongleCheckerThread.DongleInserted -= OnDongleInserted;
				_dongleCheckerThread.DongleRemoved -= OnDongleRemoved;
				_dongleCheckerThread.Dispose();
				_dongleCheckerThread = null;
			}

			if(_gp != null)
			{
				DeinitGuardant(_gp);
				_gp = null;
			}

			_mutexOnceInstance?.Dispose();
		}

		public void Initialize(bool singleInstance = true)
		{
			// Initialize may succeed only once. A failed attempt leaves IsInitialized false, so it
			// can be called again unless the object is disposed.
			Verify.State.IsNotDisposed(this, IsDisposed);
			Verify.State.IsFalse(IsInitialized, "ProtectionService is already initialized.");
			try
			{
				// The mutex is taken before the dongle search, so a second instance fails quickly
				// with AnotherInstanceIsRunning without touching the dongle.
				if(singleInstance)
					_mutexOnceInstance = CreateInstanceMutex(GlobalMutex + MutexName);
				LicenseConstraints = CheckGuardant(_programKind, _allowRemoteDongles);
			}
			catch
			{
				// Undoes whatever was acquired, in reverse order, before rethrowing.
				if(_gp != null)
				{
					DeinitGuardant(_gp);
					_gp = null;
				}

				if(_mutexOnceInstance != null)
				{
					_mutexOnceInstance.Dispose();
					_mutexOnceInstance = null;
				}
				throw;
			}
			IsInitialized = true;
		}

		public string GetOwner()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			// Returns an empty string when no dongle is held.
			return _gp?.DongleInformation.Owner ?? string.Empty;
		}

		public IDecoder? GetDecoder()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			Verify.State.IsTrue(IsInitialized, "ProtectionService is not initialized.");
			// The decoder is created from the dongle in CheckGuardant, so it is null until
			// initialization succeeds.
			return _decoder;
		}

		/// <summary>
		/// Clamps a requested channel count to the license maximum for that purpose. For example, a
		/// request of 8 with a VideoProcess maximum of 4 returns 4, and on a Client program the
		/// zeroed process maximums return 0.
		/// </summary>
		public int GetVideoChannelsCount(ChannelIntend intend, int requestedCount)
		{
			Verify.Argument.IsNotNegative(requestedCount, nameof(requestedCount));
			Verify.State.IsNotDisposed(this, IsDisposed);
			Verify.State.IsTrue(IsInitialized, "ProtectionService is not initialized.");
			// Requires the single-instance mutex, so this fails when multiple instances were
			// allowed.
			Verify.State.IsTrue(_mutexOnceInstance != null, "This method can not be called for the current object.");

			var maxCount = intend switch
			{
				ChannelIntend.VideoProcess => LicenseConstraints!.VideoProcessChannelMaxCount,
				ChannelIntend.VideoView => LicenseConstraints!.VideoViewChannelMaxCount,
				ChannelIntend.ImageProcess => LicenseConstraints!.ImageProcessChannelMaxCount,
				ChannelIntend.ParkingMonitoring => LicenseConstraints!.ParkingMonitoringChannelMaxCount,
				_ => throw new ArgumentException("Invalid value.", nameof(intend))
			};
			return Math.Min(requestedCount, maxCount);
		}

		/// <summary>
		/// Runs three checks in order and throws on the first that fails: license date window,
		/// build too new for the update period, then trial time left. A MinValue bound switches off
		/// that side of the window.
		/// </summary>
		public void ValidAllowDate()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			Verify.State.IsTrue(IsInitialized, "ProtectionService is not initialized.");

			// A trial with one minute or less left counts as expired in the last check.
			TimeSpan deltaDate = TimeSpan.FromMinutes(1);
			DateTime currentDate = DateTime.Now;

			if(LicenseConstraints!.BeginAllowedDate != DateTime.MinValue && currentDate < LicenseConstraints.BeginAllowedDate
				|| LicenseConstraints.EndAllowedDate != DateTime.MinValue && currentDate > LicenseConstraints.EndAllowedDate)
			{
				throw new ProtectionException(ProtectionErrorCode.LicenseDateExpired);
			}

			// Commit date of this assembly; when it is null, the update-period check is skipped.
			DateTimeOffset? dateTimeOffset = new AssemblyInfo(Assembly.GetAssembly(typeof(ProtectionService))!).CommitDate;

			// Applies only to dongles without a time limit. If the update period ends on some day,
			// a build committed more than one month after that day is rejected.
			if(_gp!.GetTimeLimit() == TimeSpan.MaxValue &&
				UpdatePeriodLimitDate != DateTime.MinValue && dateTimeOffset != null && 
				dateTimeOffset > UpdatePeriodLimitDate.AddMonths(UpdatePeriodGapInMonths))
			{
				throw new ProtectionException(ProtectionErrorCode.TooNewVersion);
			}

			if(_gp!.GetTimeLimit() <= deltaDate)
				throw new ProtectionException(ProtectionErrorCode.TrialExpired);
		}

		/// <summary>
		/// Developer and legacy dongles allow every signature. Otherwise the signature is looked up
		/// in the license's map, and a missing map or entry gives Undefined.
		/// </summary>
		public SignaturePermission VerifySignature(Signature signature)
		{
			Verify.Argument.IsNotNull(signature, nameof(signature));
			Verify.State.IsNotDisposed(this, IsDisposed);
			Verify.State.IsTrue(IsInitialized, "ProtectionService is not initialized.");
			if(_guardantType == GuardantType.Devel || _guardantType == GuardantType.NoLicense)
				return SignaturePermission.Allow;
			var signatures = this!.LicenseConstraints!.Signatures;
			if(signatures == null)
				return SignaturePermission.Undefined;
			return signatures.TryGetValue(signature, out var result)
				? result
				: SignaturePermission.Undefined;
		}

		private static Mutex CreateInstanceMutex(string mutexName)
		{
			// Asks for initial ownership; isOriginal is false when another process already created
			// this name. In that case the handle is released and the error is thrown; otherwise
			// the calling thread owns the mutex for the life of the service.
			var newInstance = new Mutex(true, mutexName, out var isOriginal, GetAllowEveryoneMutexSecurity());
			if(isOriginal)
			{
				return newInstance;
			}
			newInstance.Dispose();

			throw new ProtectionException(ProtectionErrorCode.AnotherInstanceIsRunning);
		}

		private static MutexSecurity GetAllowEveryoneMutexSecurity()
		{
			var security = new MutexSecurity();
			// Grants the world SID full control so that processes running under other accounts can
			// open the same global name.
			var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			var rule = new MutexAccessRule(sid, MutexRights.FullControl, AccessControlType.Allow);
			security.AddAccessRule(rule);
			return security;
		}

		/// <summary>
		/// Null before initialization succeeds and after Dispose.
		/// </summary>
		public uint? DongleId => _gp?.ActiveDongle.Id;

		/// <summary>
		/// Detects the dongle, builds constraints from it, checks that the program kind matches and
		/// applies adjustments. Only after all of that does it publish the dongle in _gp; on a
		/// ProtectionException the local dongle is disposed and _gp stays untouched.
		/// </summary>
		[CanBeNull]
		private LicenseConstraints? CheckGuardant(ProgramKind programKind, bool allowRemoteKeys)
		{
			GuardantProtection gp = null!;
			try
			{
				try
				{
					_guardantType = DetectGuardantType(programKind, allowRemoteKeys, out gp);
				}
				catch(ProtectionException protectionException)
				{
					// Only a missing dongle, when an activation controller exists, leads to
					// activation and a single second detection; if that second detection fails,
					// its exception propagates.
					if(protectionException.ErrorCode == ProtectionErrorCode.GuardantNotDetected && _protectionActivateController != null)
					{
						ActivateTrial(_protectionActivateController);
						_guardantType = DetectGuardantType(programKind, allowRemoteKeys, out gp);
					}
					else
					{
						throw;
					}
				}

				var licenseConstraints = EncodeLicense(gp, _guardantType);

				// ProgramKind.Undefined in the licence means it is valid for any program kind.
				if(licenseConstraints.AppKind != ProgramKind.Undefined && licenseConstraints.AppKind != programKind)
					throw new ProtectionException(ProtectionErrorCode.LicenseNotValided, gp.ActiveDongle.Id, _licenseFileLocation);

				// For legacy firmware, ForCustomers applies owner-specific overrides.
				if(gp.DongleInformation.FirmwareVersion <= LegacyDongleFirmwareVersion)
					ForCustomers(GetOwner());

				// Zeroing these makes GetVideoChannelsCount return 0 for video and image
				// processing on a client.
				if(_programKind == ProgramKind.Client)
				{
					// для клиента отключаем доступ к декодерам №№ 1-16
					licenseConstraints.VideoProcessChannelMaxCount = 0;
					licenseConstraints.ImageProcessChannelMaxCount = 0;
				}

				Log.Info($"License constraints: {licenseConstraints}.");

				// The decoder and event handlers are attached only after every check has passed,
				// and _gp is assigned last.
				_decoder = new GuardantDecoder(gp);
				gp.DongleConnected += OnDongleInserted;
				gp.DongleDisconnected += OnDongleRemoved;
				_gp = gp;
				return licenseConstraints;
			}
			catch(ProtectionException)
			{
				// произведено освобождение ранее выделенных объектов
				gp?.Dispose();
				throw;
			}
		}

		/// <summary>
		/// When Activation returns false, detection ends with a silent GuardantNotDetected. When it
		/// returns true with a blank serial number, nothing is activated and detection simply runs
		/// again.
		/// </summary>
		private static void ActivateTrial([NotNull] IProtectionActivateController activateController)
		{
			string? proxyName = null;
			string? proxyPassword = null;
			if(activateController.Activation(out string? serialNumber, ref proxyName, ref proxyPassword))
			{
				if(!string.IsNullOrWhiteSpace(serialNumber))
				{
					ActivateTrial(serialNumber!, activateController.Grdvd, proxyName, proxyPassword);
					Log.Info("Activated trial version.");
				}
			}
			else
			{
				throw new ProtectionException(ProtectionErrorCode.GuardantNotDetected) { IsSilent = true };
			}
		}

		private static void ActivateTrial(string serialNumber, Stream grdvdStream, string? proxyName = null,
			string? proxyPassword = null)
		{
			Verify.Argument.IsNotNull(grdvdStream, nameof(grdvdStream));

			// GuardantSp.Activate takes a file name, so the stream is copied into a new empty temp
			// file, which the finally block deletes whether activation succeeds or fails.
			var grdvdFilename = Path.GetTempFileName();
			try
			{
				using(FileStream fstream = new FileStream(grdvdFilename, FileMode.Append))
				{
					grdvdStream.CopyTo(fstream);
				}
				GuardantSp.Activate(grdvdFilename, serialNumber, proxyName, proxyPassword);
			}
			catch(GuardantException ex) when(ex.ErrorCode == GrdSP_TrialReactivationExpired)
			{
				throw new ProtectionException(ProtectionErrorCode.ActivationExpired, ex);
			}
			finally
			{
				File.Delete(grdvdFilename);
			}
		}

		[CanBeNull]
		private static GuardantProtection? TryGetGuardantProtection(byte programNumber, byte programVersion, bool allowRemoteKeys)
		{
			// Probes for a dongle with this program number and version, searching remote dongles
			// only when they are allowed. If no dongle is active, the probe is disposed and null
			// is returned.
			var result = new GuardantProtection(new DongleSearchFilter
			{
				ProgramNumber = programNumber,
				Scope = allowRemoteKeys ? GuardantSearchScope.Remote : GuardantSearchScope.Local,
				ProgramVersion = programVersion
			});
			if(result.ActiveDongle != null)
				return result;
			result.Dispose();
			return null;
		}

		private static void LoginGuardant(GuardantProtection protection, ProgramKind programKind)
		{
			// Uses a plain Login when the dongle has no positive RealNetResource or the kind is
			// Undefined; otherwise it logs in with the program kind's numeric value.
			if(protection.ActiveDongle.RealNetResource <= 0 || programKind == ProgramKind.Undefined)
				protection.Login();
			else
				protection.Login((uint)programKind);
		}

		private GuardantType DetectGuardantType(ProgramKind programKind, bool allowRemoteKeys, out GuardantProtection gp)
		{
			// Tries licensed, legacy, developer and then trial dongles inside a Guardant search
			// context, and returns the first hit through gp. The trial search runs only when an
			// activation controller exists.
			using(new GuardantContext(allowRemoteKeys ? GuardantSearchScope.Remote : GuardantSearchScope.Local))
			{
				gp = TryFoundLicenseGuardant(programKind, allowRemoteKeys);
				if(gp != null)
					return GuardantType.License;

				gp = TryFoundOldGuardant(programKind, allowRemoteKeys);
				if(gp != null)
					return GuardantType.NoLicense;

				gp = TryFoundDevelGuardant(programKind, allowRemoteKeys);
				if(gp != null)
					return GuardantType.Devel;
				
				if(_protectionActivateController != null)
				{
					gp = TryFoundTrialGuardant(programKind, allowRemoteKeys, _protectionActivateController);
					if(gp != null)
						return GuardantType.Trial;
				}
			}
			throw new ProtectionException(ProtectionErrorCode.GuardantNotDetected);
		}

		[CanBeNull]
		private static GuardantProtection? TryFoundLicenseGuardant(ProgramKind programKind, bool allowRemoteKeys)
		{
			// Accepts a program-number dongle only if a public key can be read from it. Login or
			// read failures are logged and give null, so the search can go on to the other kinds.
			GuardantProtection? license = null;
			try
			{
				license = TryGetGuardantProtection(ProgramNumber, 0, allowRemoteKeys);
				if(license != null)
				{
					LoginGuardant(license, programKind);
					var key = GetPublicKeyFromGuardant(license);
					if(key != null)
						Log.Info($"Guardant detected: {license.ToText()}.");
					else
					{
						license.Dispose();
						license = null;
					}
				}
			}
			catch(Exception error) when(!error.IsCritical())
			{
				Log.Error("Guardant login fail.", error);
				license?.Dispose();
				license = null;
			}
			return license;
		}

		[CanBeNull]
		private static GuardantProtection? TryFoundOldGuardant(ProgramKind programKind, bool allowRemoteKeys)
		{
			// Runs the same search as TryFoundLicenseGuardant with the opposite test: the dongle
			// is kept only when it has no public key.
			GuardantProtection? oldGuardant = null;
			try
			{
				oldGuardant = TryGetGuardantProtection(ProgramNumber, 0, allowRemoteKeys);
				if(oldGuardant != null)
				{
					LoginGuardant(oldGuardant, programKind);
					var key = GetPublicKeyFromGuardant(oldGuardant);
					if(key == null)
					{
						var kind = (ProgramKind)oldGuardant.ActiveDongle.BitMask;
						Log.Warn($"Guardant old detected: {oldGuardant.ToText()}, kind : {kind}. Not supported license.");
					}
					else
					{
						oldGuardant.Dispose();
						oldGuardant = null;
					}
				}
			}
			catch(Exception error) when(!error.IsCritical())
			{
				Log.Error("Guardant login fail.", error);
				oldGuardant?.Dispose();
				oldGuardant = null;
			}
			return oldGuardant;
		}

		[CanBeNull]
		private GuardantProtection? TryFoundTrialGuardant(ProgramKind programKind, bool allowRemoteKeys,
			IProtectionActivateController activateController)
		{
			// A ProtectionException, such as TrialExpired, disposes the dongle and propagates.
			// Other non-critical errors are logged and give null.
			Verify.Argument.IsNotNull(activateController, nameof(activateController));

			GuardantProtection? trial = null;
			try
			{
				trial = TryGetGuardantProtection(activateController.ProductNumber, activateController.ProductVersion, allowRemoteKeys);
				if(trial != null)
				{
					LoginGuardant(trial, programKind);

					var info = trial.ActiveDongle;

					// The trial is rejected if the algorithm check fails or if no time remains.
					var isValidationSuccess = IsValidateAlgorithmTrialPeriod(trial);
					var timeLimit = trial.GetTimeLimit();
					if(!isValidationSuccess || timeLimit == TimeSpan.Zero)
						throw new ProtectionException(ProtectionErrorCode.TrialExpired);

					// Falls back to the current time when the activation service cannot give the
					// date; the value is only logged.
					var firstKeyActivationDate = DateTime.Now;
					try
					{
						// Попытка получить реальную дату активации
						// В случае, аппаратного ключа мы не имеем право открыть сервис активаций
						// Тогда симулируем дату по таймауту.
						firstKeyActivationDate = GuardantSp.GetFirstActivationDate(info.Id);
					}
					catch(GuardantException ex)
					{
						Log.Warn("Found hardware dongle for trial.", ex);
					}

					Log.Info(string.Format("Detected soft dongle for trial version. Expired period: {0}. Activation date: {1}. Id: {2:X}.", timeLimit,
						firstKeyActivationDate, trial.ActiveDongle.Id));

					// Reports the remaining trial time to the controller.
					activateController.Expired(timeLimit);
				}
			}
			catch(ProtectionException)
			{
				trial?.Dispose();
				throw;
			}
			catch(Exception error) when(!error.IsCritical())
			{
				Log.Error("Trial soft Guardant error.", error);
				trial?.Dispose();
				trial = null;
			}

			return trial;
		}

		[CanBeNull]
		private static GuardantProtection? TryFoundDevelGuardant(ProgramKind programKind, bool allowRemoteKeys)
		{
			// Looks for a dongle with DevNumber and does no key check. Failures are swallowed
			// without logging and give null.
			GuardantProtection? development = null;
			try
			{
				development = TryGetGuardantProtection(DevNumber, 0, allowRemoteKeys);
				if(development != null)
				{
					LoginGuardant(development, programKind);
					var kind = (ProgramKind)development.ActiveDongle.BitMask;
					Log.Warn($"Detected dongle of developer ({development.ToText()}, kind: {kind}).");
				}
			}
			catch(Exception error) when(!error.IsCritical())
			{
				development?.Dispose();
				development = null;
			}
			return development;
		}

		private static bool IsValidateAlgorithmTrialPeriod(GuardantProtection gp)
		{
			// Makes up to five attempts, one second apart. For example, two failures and then a
			// success return true after about two seconds.
			const int attemptCountLimit = 5;

			int attemptCount = attemptCountLimit;
			bool result = false;
			while(attemptCount > 0)
			{
				try
				{
					// пустой вызов - достаточное условие проверки корректности алгоритма 
					// начала отсчёта тестового периода
					gp.Decrypt(new byte[16]);
					result = true;
					break;
				}
				catch(GuardantException exception)
				{
					--attemptCount;
					Log.Warn($"Guardant algorithm is broken. Retries remaining: {attemptCount}.", exception);
					Thread.Sleep(1000);
				}
			}

			// The counter reaches zero only when every attempt threw.
			if(attemptCount <= 0)
			{
				Log.Error("Guardant algorithm is broken.");
				result = false;
			}

			return result;
		}

		private static string GetDefaultLicenseFileLocation()
		{
			var assembly = typeof(ProtectionService).Assembly;
			return DirectoryNameGenerator.FromAssemblyLocation(assembly);
		}

		private static string[] GetLicenseFilenames(string directory, string serial)
		{
			// Returns every file that matches the mask in the directory; Directory.GetFiles throws
			// if the directory does not exist.
			return Directory.GetFiles(directory,  LicenseFileMask);
		}

		private static void DeinitGuardant([NotNull] GuardantProtection gp)
		{
			if(gp == null)
				return;
			// Logout and Dispose run on a background thread that is given two seconds, so a hung
			// dongle call cannot block shutdown or keep the process alive.
			var launcherThread = new Thread(arg =>
			{
				var guardantProtection = (GuardantProtection)arg!;
				try
				{
					guardantProtection.Logout();
					guardantProtection.Dispose();
				}
				catch(Exception e) when(!e.IsCritical())
				{
					Log.Error("Guardant deinit failed.", e);
				}
			})
			{
				Name = "Guardant deinit Thread",
				IsBackground = true
			};
			launcherThread.Start(gp);
			if(!launcherThread.Join(2000))
			{
				try
				{
					// Exceptions from Abort are ignored, so deinitialization never throws.
					launcherThread.Abort();
				}
				catch
				{
				}
			}
		}

		[NotNull]
		private LicenseConstraints EncodeLicense(GuardantProtection gp, GuardantType guardantType)
		{
			// Maps the detected dongle type to constraints. A trial without an activation
			// controller falls through to GuardantNotDetected.
			Verify.State.IsFalse(gp == null, "Guardant is not initialized.");

			switch(guardantType)
			{
				case GuardantType.License:
					return ProcessDongleWithLicence(gp);
				case GuardantType.NoLicense:
					return ProcessDongleWithoutLicense(gp, guardantType);
				case GuardantType.Devel:
					// Developer dongles get developer constraints, with the program kind taken
					// from the dongle bitmask.
					return new LicenseConstraints(true) { AppKind = (ProgramKind)gp.ActiveDongle.BitMask };
				case GuardantType.Trial:
					if(_protectionActivateController != null)
					{
						var publicKey = GetPublicKeyFromGuardant(gp);
						if(string.IsNullOrWhiteSpace(publicKey))
							throw new ProtectionException(ProtectionErrorCode.TrialBroken);
						// Trial constraints come from the controller's license, checked against
						// the public key held on the dongle.
						return LicenseHelper.GetLicenseConstraints(_protectionActivateController.License, publicKey, out var subject);
					}
					break;
			}

			throw new ProtectionException(ProtectionErrorCode.GuardantNotDetected);
		}

		private LicenseConstraints ProcessDongleWithLicence(GuardantProtection gp)
		{
			// Tries every license file and keeps the one with the latest BeginAllowedDate; because
			// the comparison is >=, a tie goes to the file read later. Files that raise
			// CryptographicException are skipped, and other exceptions propagate.
			var licenseFilenames = GetLicenseFilenames(_licenseFileLocation!, gp.ActiveDongle.Id.ToString("X"));
			if(!licenseFilenames.Any())
			{
				Log.Error($"License file was not found in {_licenseFileLocation}. File name is expected to be like 'recar*.lic'.");
				throw new ProtectionException(ProtectionErrorCode.LicenseFileNotFound, gp.ActiveDongle.Id, _licenseFileLocation);
			}

			var publicKey = GetPublicKeyFromGuardant(gp);
			if(string.IsNullOrWhiteSpace(publicKey))
				throw new ProtectionException(ProtectionErrorCode.GuardantHasNotPublicKey);

			Tracer?.Write("Public key to decrypt license: " + publicKey + ".");

			LicenseConstraints? result = null;
			string? licenseFile = null;

			foreach(var filename in licenseFilenames)
			{
				Tracer?.Write("Try loading license: " + filename + ".");

				try
				{
					var constraints = LicenseHelper.GetLicenseConstraintsFromFile(filename, publicKey!, out _);
					if(result == null || constraints.BeginAllowedDate >= result.BeginAllowedDate)
					{
						result = constraints;
						licenseFile = filename;

						Tracer?.Write($"Selected license '{licenseFile}' as the newer.");
					}
				}
				catch(CryptographicException e)
				{
					Tracer?.Write($"License not valid: {e.Message}.");
				}
			}

			if(licenseFile != null)
				Log.Info($"License file found: '{licenseFile}'.");

			// Throws when no file produced valid constraints.
			return result ?? throw new ProtectionException(ProtectionErrorCode.LicenseNotValided, (Exception?)null, gp.ActiveDongle.Id, _licenseFileLocation);
		}

		[NotNull]
		private static LicenseConstraints ProcessDongleWithoutLicense(GuardantProtection gp, GuardantType guardantType)
		{
			// Derives limits from the program version: a version of 16 or less becomes the
			// video-process channel count, while for SDK or developer kinds a version above 16
			// sets image channels to version minus 16, so 20 gives 4.
			var result = new LicenseConstraints(devel: false) {AppKind = (ProgramKind) gp.ActiveDongle.BitMask};
			var programVersion = Convert.ToInt32(gp.ActiveDongle.ProgramVersion);
			if(programVersion <= 16)
				result.VideoProcessChannelMaxCount = programVersion;
			else if(result.AppKind == ProgramKind.SDK || guardantType == GuardantType.Devel)
				result.ImageProcessChannelMaxCount = programVersion - 16;
			try
			{
				// An owner string ending in '=N', such as 'Name=8', sets the video-view count to
				// 8; a value that cannot be parsed leaves the default.
				var ownerInfo = gp.DongleInformation.Owner;
				if(ownerInfo.Contains("=") && 
				   int.TryParse(ownerInfo.Split('=').Last(), out var count))
				   result.VideoViewChannelMaxCount = count;
			}
			catch(Exception e) when(!e.IsCritical())
			{
				result.VideoViewChannelMaxCount = 0;
				Log.Error("Detecting VideoChannel count error in Guardant.", e);
			}
			return result;
		}



		/// <summary>
		/// Passes dongle events on with this service as the sender and empty arguments.
		/// </summary>
		private void OnDongleRemoved(object? sender, EventArgs args) =>
			DonglePulled?.Invoke(this, EventArgs.Empty);

		private void OnDongleInserted(object? sender, EventArgs args) =>
			DongleInserted?.Invoke(this, EventArgs.Empty);

		[CanBeNull]
		private static string? GetPublicKeyFromGuardant(GuardantProtection guardantProtection)
		{
			// Legacy dongles keep the key as ASCII in a fixed region of memory, and trailing NUL
			// bytes are trimmed. Newer dongles keep it in protected item 3. A blank result becomes
			// null in both cases.
			if(guardantProtection.DongleInformation.FirmwareVersion <= LegacyDongleFirmwareVersion)
			{
				var publicKeyBytes = guardantProtection.ReadMemory(200, 176);
				var publicKey = System.Text.Encoding.ASCII.GetString(publicKeyBytes).Trim('\0');
				return !string.IsNullOrWhiteSpace(publicKey)
					? publicKey
					: null;
			}

			var publicKeyFromGuardant = guardantProtection.ReadProtectedString(3, System.Text.Encoding.ASCII);
			return !string.IsNullOrWhiteSpace(publicKeyFromGuardant) ? publicKeyFromGuardant : null;
		}

		private void ForCustomers(string owner)
		{
			// Compares owner names with invariant, case-insensitive rules and sets
			// VideoProcessChannelMaxCount for three owners; any other owner leaves the value
			// unchanged.
			if(string.Equals(owner, "Sample Owner One", StringComparison.InvariantCultureIgnoreCase))
				LicenseConstraints!.VideoProcessChannelMaxCount = 4;
			else if(string.Equals(owner, "Sample Owner Two", StringComparison.InvariantCultureIgnoreCase))
				LicenseConstraints!.VideoProcessChannelMaxCount = 6;
			else if(string.Equals(owner, "Sample Owner Three", StringComparison.InvariantCultureIgnoreCase))
				LicenseConstraints!.VideoProcessChannelMaxCount = 2;
		}
	}
}
