/*
 * Reference-counts process-wide startup and cleanup of the GrdApi library so that several owners
 * can share one initialization. Each constructor calls EnsureStartup under a static lock. The
 * first instance starts the library, and on Windows the notification API, with its search scope.
 * Later instances only increment the counter and get their requested scope intersected with the
 * global one. Dispose or the finalizer calls CheckForShutdown, which decrements the counter and
 * tears the library down at zero, unless other code had already started it before the first
 * instance.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using Guardant;

namespace Dalledor.AppUtility;

public sealed class GuardantContext : CriticalFinalizerObject, IDisposable {
    /// <summary>
    /// Guards _counter, _globalScope and _isInitializedBy3rdParty; every read and write of them in
    /// EnsureStartup and CheckForShutdown happens inside this lock.
    /// </summary>
    private static readonly object _counterSync = new();
    private static int _counter;
    private static GuardantSearchScope _globalScope;
    private static bool _isInitializedBy3rdParty;
    /// <summary>
    /// 0 or 1, swapped atomically in Dispose so that one instance decrements the counter through
    /// Dispose at most once.
    /// </summary>
    private int _isDisposed;

    /// <summary>
    ///     Общая инициализация библиотеки GrdApi.
    /// </summary>
    private static GuardantSearchScope EnsureStartup(in GuardantSearchScope scope) {
        lock(_counterSync) {
            if(_counter == 0) {
                var localScope = scope;
                // None cannot start the library, so the first instance falls back to local search.
                if(localScope == GuardantSearchScope.None)
                    localScope = GuardantSearchScope.Local;
                var alreadyInitialized = false;
                var result = GrdApi.GrdStartup(localScope.ToGrdFMR());
                if(result == GrdE.AlreadyInitialized)
                    // Позволяем пользователям в коде библиотеки
                    // напрямую вызывать функции startup/cleanup.
                    alreadyInitialized = true;
                else result.ThrowIfFailed();
                try {
                    if(Environment.OSVersion.Platform == PlatformID.Win32NT) {
                        result = GrdApi.GrdInitializeNotificationApi();
                        if(result != GrdE.AlreadyInitialized)
                            result.ThrowIfFailed();
                    }
                } catch {
                    // Only undo a startup this code made; if the library was already running,
                    // cleanup stays with whoever started it.
                    if(!alreadyInitialized)
                        GrdApi.GrdCleanup();
                    throw;
                }
                _isInitializedBy3rdParty = alreadyInitialized;
                _globalScope = localScope;
                _counter++;
                return _globalScope;
            }
            if(scope == GuardantSearchScope.None) {
                _counter++;
                return _globalScope;
            }
            // Scopes combine as flags. Requesting Local|Remote against a global Local gives Local;
            // requesting Remote against a global Local gives None and throws.
            var ourScope = scope & _globalScope;
            if(ourScope == GuardantSearchScope.None)
                throw new InvalidOperationException(
                    "GuardantContext is initialized with other search scope.");
            _counter++;
            return ourScope;
        }
    }

    private static void CheckForShutdown() {
        lock(_counterSync) {
            _counter--;
            if(_counter == 0 && !_isInitializedBy3rdParty) {
                GrdApi.GrdUninitializeNotificationApi();
                GrdApi.GrdCleanup();
            }
        }
    }

    public GuardantContext() {
        try {
            Scope = EnsureStartup(GuardantSearchScope.Default);
        } catch {
            // The counter was never incremented for this instance, so the finalizer must not run
            // and decrement it.
            GC.SuppressFinalize(this);
            throw;
        }
    }

    public GuardantContext(GuardantSearchScope scope) {
        try {
            Scope = EnsureStartup(scope);
        } catch {
            GC.SuppressFinalize(this);
            throw;
        }
    }

    ~GuardantContext() => CheckForShutdown();

    public GuardantSearchScope Scope { get; }
    public bool IsInitializedBy3rdParty => _isInitializedBy3rdParty;
    public bool IsDisposed => Volatile.Read(ref _isDisposed) != 0;

    public void Dispose() {
        if(Interlocked.Exchange(ref _isDisposed, 1) == 0) {
            GC.SuppressFinalize(this);
            CheckForShutdown();
        }
    }
}
