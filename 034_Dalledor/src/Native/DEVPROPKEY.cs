using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using System.Windows.Forms;
namespace Native
{
    /// <summary>
    /// Device property key of a format GUID plus property id. The fields are filled only by
    /// marshalling, hence warning 0649 is off.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct DEVPROPKEY
    {
#pragma warning disable 0649

        public Guid fmtid;
        public uint pid;

#pragma warning restore 0649
    }

}
