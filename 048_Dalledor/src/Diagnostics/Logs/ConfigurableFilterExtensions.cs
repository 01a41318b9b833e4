/*
 * Opens a modal setup dialog for a ConfigurableFilter, parented to the given owner window when one
 * is passed, and disposes the form once the dialog returns its result.
 */
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace Dalledor.Diagnostics.Logs
{
	public static class ConfigurableFilterExtensions
	{
		[SupportedOSPlatform("windows")]
		public static DialogResult ShowSetupForm(this ConfigurableFilter filter, IWin32Window owner = null)
		{
			Verify.Argument.IsNotNull(filter, nameof(filter));

			using(var form = new ConfigurableFilterForm(filter))
			{
				return owner is not null
					? form.ShowDialog(owner)
					: form.ShowDialog();
			}
		}
	}
}
