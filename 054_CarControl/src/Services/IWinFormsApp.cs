/*
 * Exposes the UI thread and the main form.
 */
using System.Threading;
using System.Windows.Forms;

namespace CarControl.Services
{
    public interface IWinFormsApp
    {
        Thread MainThread { get; }
        Form MainForm { get; }
    }
}
