using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.AppServices;


/// <summary>
/// Stops application execution when an exception is thrown and was not handeled.
/// </summary>
public class WinFormsUnhandledExceptionCatcher : IExceptionCatcher, IDisposable
{
    private readonly List<Converter<Exception, Exception>> _exceptionConverters;
    private readonly bool _catchInDebugger;

    /// <summary>
    /// Initializes a new instance of <see cref="WinFormsUnhandledExceptionCatcher"/> with the specified converters.
    /// Exception converter is used to convert caught exception into user-friendly exception.
    /// </summary>
    /// <param name="exceptionConverters">List of converters. Can be empty or null.</param>
    /// <param name="catchInDebugger">Whether to catch exception when debugger is attached (default is false).</param>
    public WinFormsUnhandledExceptionCatcher(IEnumerable<Converter<Exception, Exception>> exceptionConverters = null,
        bool catchInDebugger = false)
    {
        if (exceptionConverters != null)
        {
            // Null converters are dropped so the aggregation never calls a null delegate.
            // AddExceptionConverter also rejects null.
            _exceptionConverters = new List<Converter<Exception, Exception>>(
                exceptionConverters.Where(
                    c => c != null));
        }
        else
        {
            _exceptionConverters = [];
        }

        _catchInDebugger = catchInDebugger;
        // Subscribes at construction. Dispose or process exit removes the handlers.
        SubscribeToEvents();
    }

    /// <summary>
    /// Occurs when an exception was caught.
    /// </summary>
    public event EventHandler<ExceptionEventArgs> ExceptionCaught;

    /// <summary>
    /// Raises the <see cref="ExceptionCaught"/> event.
    /// </summary>
    /// <param name="e">An <see cref="ExceptionEventArgs"/> that contains the event data.</param>
    protected virtual void OnExceptionCaught(ExceptionEventArgs e)
    {
        ExceptionCaught?.Invoke(this, e);
    }

    /// <summary>
    /// Disposes object and unsubscribes event handlers.
    /// </summary>
    public void Dispose()
    {
        Shutdown();
    }

    public void AddExceptionConverter( Converter<Exception, Exception> converter )
    {
        Verify.Argument.IsNotNull( converter, "converter" );
        _exceptionConverters.Add( converter );
    }

    private void SubscribeToEvents()
    {
        // With a debugger attached and catchInDebugger false, exceptions are left to the debugger.
        // ProcessExit is always subscribed.
        if (ShouldHandleUnhandledExceptions)
        {
            Application.ThreadException += UIUnhandledExceptionHandler;
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
        }

        AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
    }

    private void UnsubscribeFromEvents()
    {
        if (ShouldHandleUnhandledExceptions)
        {
            Application.ThreadException -= UIUnhandledExceptionHandler;
            AppDomain.CurrentDomain.UnhandledException -= UnhandledExceptionHandler;
        }

        AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
    }

    private bool ShouldHandleUnhandledExceptions{ get{ return _catchInDebugger || !Debugger.IsAttached; } }

    private void UIUnhandledExceptionHandler( object sender, ThreadExceptionEventArgs args )
    {
        if (args?.Exception != null)
        {
            HandleUnhandledException( args.Exception );
        }
    }

    private void UnhandledExceptionHandler( object sender, UnhandledExceptionEventArgs args )
    {
        // A thrown object that is not an Exception is ignored here. No event is raised and no exit
        // is forced.
        if (args.ExceptionObject is Exception exc)
        {
            HandleUnhandledException( exc );
        }
    }

    private void OnProcessExit( object sender, EventArgs args )
    {
        Shutdown();
    }

    private void HandleUnhandledException( Exception originalException )
    {
        var convertedException = ConvertException( originalException );

        // Only a null final result falls back to the original. A null from an earlier converter is
        // passed on to the next one.
        if (convertedException == null)
        {
            convertedException = originalException;
        }

        var e = new ExceptionEventArgs( originalException, convertedException );

        // Listeners run before the exit, so they can report the error and choose the exit code
        // read back from e.ExitCode.
        OnExceptionCaught( e );
        SafelyExitApplicationAfterFail( e.ExitCode );
    }

    private static void SafelyExitApplicationAfterFail( int exitCode )
    {
        // Ends the process. ProcessExit then fires and removes the handlers.
        Environment.Exit( exitCode );
    }

    private void Shutdown()
    {
        UnsubscribeFromEvents();
    }

    private Exception ConvertException( Exception originalExc )
    {
        // Converters run in the order they were added, each taking the previous result. For
        // example, [A, B] gives B(A(original)).
        return _exceptionConverters.Aggregate(originalExc,
            ( current, converter ) => converter( current ));
    }
}
