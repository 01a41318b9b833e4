/*
 * Declares the IUnknown COM interface that the host connection is cast to for setting and clearing
 * status line text.
 */
using System.Runtime.InteropServices;

namespace Recar2.AddIn
{
	// Interface IStatusLine for 1C

	[Guid("ab634005-f13d-11d0-a459-004095e1daea")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IStatusLine
	{
		void SetStatusLine(string bstrStatusLine);
		void ResetStatusLine();
	}
}
