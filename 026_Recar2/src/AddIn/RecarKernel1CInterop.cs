/*
 * Bridges the recognition core to a host that loads it as a COM add-in. Init stores the host
 * connection in V7Data's static fields, and the later calls go through the two interfaces cast
 * from that connection. Each recognition raised by the inherited NumberRecognized event becomes a
 * text event plus a status message. Init must run before any recognition, because the handler uses
 * those stored interfaces.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Recar2.Com;

namespace Recar2.AddIn
{
	internal class V7Data
	{
		public static object V7Object
		{
			get { return m_V7Object; }
			// Both casts happen at assignment, so a connection that lacks either interface throws
			// here, after m_V7Object is already set.
			set
			{
				m_V7Object = value;
				m_AsyncEvent = (IAsyncEvent) value;
				m_StatusLine = (IStatusLine) value;
			}
		}

		public static IAsyncEvent AsyncEvent
		{
			get { return m_AsyncEvent; }
		}

		public static IStatusLine StatusLine
		{
			get { return m_StatusLine; }
		}

		private static object m_V7Object;
		private static IAsyncEvent m_AsyncEvent;
		private static IStatusLine m_StatusLine;
	}

	[ComVisible(true)]
	[Guid("40B2A543-3C8D-41f5-B529-D5EAC46F2197")]
	[ProgId("AddIn.RecarKernel1CInterop")]
	internal sealed class RecarKernel1CInterop : VideoCoreCom, IInitDone
	{
		public RecarKernel1CInterop()
		{
			NumberRecognized += OnNumberRecognized;
		}

		public void Init([MarshalAs(UnmanagedType.IDispatch)] object pConnection)
		{
			V7Data.V7Object = pConnection;
			V7Data.StatusLine.SetStatusLine("Внешняя компонента RecarKernel1CInterop загружена.");
			V7Data.AsyncEvent.SetEventBufferDepth(100);
		}

		public void Done()
		{
			Dispose();

			NumberRecognized -= OnNumberRecognized;

			V7Data.StatusLine.SetStatusLine("Внешняя компонента RecarKernel1CInterop выгружена.");
		}

		public void GetInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref object[] info)
		{
			info.SetValue("2000", 0);
		}

		private void OnNumberRecognized(IRecarSolution solution)
		{
			// The lines are, in order: the number, the one-based camera (CameraId 0 gives "1"),
			// the image file name, and a direction word chosen by MovementDirection 0 versus any
			// other value.
			var data = new List<string>
			{
				solution.Number,
				(solution.CameraId + 1).ToString(),
				solution.ImageFileName,
				solution.MovementDirection == 0 ? "вниз" : "вверх"
			};

			V7Data.AsyncEvent.ExternalEvent("Core", "Распознан номер", string.Join("\r\n", data.ToArray()));
			V7Data.StatusLine.SetStatusLine("Определен номер: " + solution.Number + ".");
		}
	}
}
