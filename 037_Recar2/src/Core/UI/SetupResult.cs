/*
 * Holds what a setup dialog returned together with whether parameters changed. Both values are set
 * once in the constructor and are read-only afterwards.
 */
using Recar2;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Primitives;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Video.IPConf;
using Dalledor.Widgets;

namespace Recar2.Core.UI
{
	// For work in Monitor-Master
	public struct SetupResult
	{
		public SetupResult(System.Windows.Forms.DialogResult dialogResult, bool parametersWereUpdated)
		{
			DialogResult			=dialogResult;
			ParametersWereUpdated	=parametersWereUpdated;
		}

		/// <summary> DialogResult </summary>
		public System.Windows.Forms.DialogResult	DialogResult { get; }

		/// <summary> ParametersWereUpdated </summary>
		public bool									ParametersWereUpdated { get; }
	}
}
