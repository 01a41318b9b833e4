using System;
using System.Threading;
using System.Windows.Forms;

namespace Dalledor.AppServices;

/// <summary>
/// Implementation of unhandled exception catcher for UI thread for WinForms.
/// </summary>
/// <seealso cref="Dalledor.AppServices.UnhandledExceptionCatcher" />
public class WinFormsUnhandledExceptionCatcher : UnhandledExceptionCatcher
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WinFormsUnhandledExceptionCatcher"/> class.
    /// </summary>
    /// <param name="exceptionConverter">The exception converter.</param>
    /// <param name="catchInDebugger">if set to <c>true</c> [catch in debugger].</param>
    public WinFormsUnhandledExceptionCatcher(Converter<Exception, Exception>? exceptionConverter = null, bool catchInDebugger = false)
        : base(exceptionConverter, catchInDebugger)
    {
        // The subscription happens once at construction. Dispose must undo it, or the static
        // ThreadException event keeps this instance alive.
        SubscribeToEvents();
    }

    /// <summary>
    /// Subscribes to events.
    /// </summary>
    private void SubscribeToEvents()
    {
        // The same condition guards both subscribe and unsubscribe, so a removal only happens when
        // a matching add did.
        if (ShouldHandleUnhandledExceptions)
        {
            Application.ThreadException += UIUnhandledExceptionHandler;
        }
    }

    /// <summary>
    /// Unsubscribes from events.
    /// </summary>
    private void UnsubscribeFromEvents()
    {
        if (ShouldHandleUnhandledExceptions)
        {
            Application.ThreadException -= UIUnhandledExceptionHandler;
        }
    }

    /// <summary>
    /// Handles the exception from UI unhandled exception event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The <see cref="ThreadExceptionEventArgs"/> instance containing the event data.</param>
    private void UIUnhandledExceptionHandler(object sender, ThreadExceptionEventArgs args)
    {
        // An event argument or exception that is null is ignored, not passed on.
        if (args?.Exception != null)
        {
            HandleUnhandledException(args.Exception);
        }
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // The handler is detached before base disposal, so no UI exception reaches a half-disposed
        // catcher.
        UnsubscribeFromEvents();
        base.Dispose(disposing);
    }
}
