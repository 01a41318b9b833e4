using System;

namespace Dalledor.Widgets
{
    /// <summary>
    /// The DPI of the host control before and after a change, handed to Widget.OnDeviceDpiChanged.
    /// </summary>
    public class DeviceDpiChangedEventArgs : EventArgs
    {
        public DeviceDpiChangedEventArgs(int deviceDpiOld, int deviceDpiNew)
        {
            DeviceDpiOld = deviceDpiOld;
            DeviceDpiNew = deviceDpiNew;
        }

        public int DeviceDpiOld { get; }

        public int DeviceDpiNew { get; }
    }
}
