/*
 * Declares the IUnknown COM interface that the host calls to start the add-in with a dispatch
 * connection object, to stop it, and to read its info array.
 */
using System.Runtime.InteropServices;

namespace Recar2.AddIn
{
	[Guid("AB634001-F13D-11d0-A459-004095E1DAEA")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IInitDone
	{
		void Init([MarshalAs(UnmanagedType.IDispatch)] object pConnection);
		void Done();
		void GetInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref object[] info);
	}
}
