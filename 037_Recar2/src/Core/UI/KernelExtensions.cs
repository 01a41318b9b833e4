/*
 * Extension helpers that build kernel UI pieces. One returns the fixed set of setup pages (video,
 * models and stencils, OpenVINO models), and the other creates a multi-video form for one channel.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Recar2.Models;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Video.IPConf;
using Dalledor.Video.Services;

namespace Recar2.Core.UI
{
	internal static class KernelExtensions
	{
		public static IReadOnlyList<ISetupControl> GetSetupControls(this Kernel kernel, KernelUIConfiguration configuration, HelpProvider helpProvider)
		{
			Verify.Argument.IsNotNull(kernel, nameof(kernel));
			// Pages are returned in this order. Only kernel is checked, and configuration and
			// helpProvider are passed through unchecked.
			return new ISetupControl[] {
				new Recar2.Controls.SetupVideoControl(kernel, configuration, helpProvider),
				new Recar2.Controls.SetupModelsAndStencils(kernel.ModelsSettings),
				new Recar2.Controls.SetupOpenVinoModels (kernel.OpenVinoModelsSettings),

			};
		}

		public static Forms.MultiVideoForm CreateMultiVideoForm(this Kernel kernel, KernelUIConfiguration configuration, int channelId)
		{
			Verify.Argument.IsNotNull(kernel, nameof(kernel));
			return new Forms.MultiVideoForm(kernel, configuration, channelId);
		}
	}
}
