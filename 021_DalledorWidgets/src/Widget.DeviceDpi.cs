using System;

namespace Dalledor.Widgets
{
    /// <summary>
    /// The rest of Widget (040_Dalledor/src/Widgets/Widget.cs) that this part's widgets use: the
    /// DPI of the host and the notice of its change, which WidgetHost.DeviceDpiChanged brings.
    /// </summary>
    partial class Widget
    {
        private int _lastDeviceDpi = 96;

        /// <summary>
        /// The host's DPI; 96 while the widget has no host.
        /// </summary>
        public int DeviceDpi => Host?.DeviceDpi ?? 96;

        protected internal virtual void OnDeviceDpiChanged(DeviceDpiChangedEventArgs e)
        {
        }

        private void OnHostDeviceDpiChanged(object sender, EventArgs e)
        {
            int oldDpi = _lastDeviceDpi;
            _lastDeviceDpi = DeviceDpi;
            OnDeviceDpiChanged(new DeviceDpiChangedEventArgs(oldDpi, _lastDeviceDpi));
        }
    }
}
