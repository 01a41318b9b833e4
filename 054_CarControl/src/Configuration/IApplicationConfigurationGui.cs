/*
 * Shows a configuration dialog over an owner window, optionally at a Uri.
 */
using System;
using System.Windows.Forms;

namespace CarControl.Configuration
{
    public interface IApplicationConfigurationGui
    {
        DialogResult TryShow(IWin32Window owner, Uri uri = null);
    }
}
