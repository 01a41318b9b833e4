/*
 * Disposable startup object that exposes the main form and runs the app asynchronously.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CarControl.Services
{
    public interface IAppBootstrapper : IDisposable
    {
        Form MainForm { get; }
        Task RunAsync();
    }
}
