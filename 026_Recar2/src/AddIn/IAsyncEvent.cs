/*
 * Declares the IUnknown COM interface, under a fixed GUID, through which the add-in sets the
 * host's event buffer depth and sends it external events.
 */
using System.Runtime.InteropServices;

namespace Recar2.AddIn
{
	[Guid("ab634004-f13d-11d0-a459-004095e1daea")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAsyncEvent
	{
		void SetEventBufferDepth(int lDepth);
		void GetEventBufferDepth(ref int plDepth);
		void ExternalEvent(string bstrSource, string bstrMessage, string bstrData);
		void CleanBuffer();
	}
}
