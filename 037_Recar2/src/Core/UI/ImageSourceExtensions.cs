/*
 * Shows an image source's own configuration page in a modal dialog. It asks the source's services
 * for IConfigurationUI and creates the setup control. It hosts that control in a
 * SingleControlSetupForm, shrinks the form so the control fits, and shows it. The control is
 * disposed afterwards. The result is DialogResult.None when the service is missing, when creating
 * the control throws a non-critical exception (which is logged), or when no control is produced.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Video.Services;

namespace Recar2.Core.UI
{
	public static class ImageSourceExtensions
	{
		static ILog Log { get; } = LogManager.GetLog(typeof(ImageSourceExtensions));

		public static DialogResult ShowSetupDialog(this IImageSource imageSource, IWin32Window owner = null)
		{
			Verify.Argument.IsNotNull(imageSource, nameof(imageSource));

			// Вместо SetupForm.ShowDialog() пробрасываем свой SetupForm для правильного отображения стоп-кадров с анализом параметров
			ISetupControl setupControl = null;
			try
			{
				// The lambda assigns the captured setupControl. The returned flag is treated as
				// whether the service exists, and false ends the call with None before any form is
				// built.
				var isSupported = imageSource.Services.Invoke<IConfigurationUI>(ui =>
					{
						setupControl = ui.CreateSetupControl();
					});

				if (!isSupported)
					return DialogResult.None;
			}
			catch (Exception exception) when (!exception.IsCritical())
			{
				// Non-critical failures are only logged. setupControl then stays null, so the
				// check below returns None.
				Log.Error($"{imageSource.GetType().Name}.CreateSetupControl() failed.", exception);
			}

			if (setupControl == null)
				return DialogResult.None;

			try
			{
				// The margins are rescaled from default DPI to the current DPI, so the size limit
				// grows with display scaling.
				var formWidthIndent  = DpiConverter.DefaultToCurrent.RescaleX(40);
				var formHeightIndent = DpiConverter.DefaultToCurrent.RescaleY(90);
				// The setup control must be a WinForms Control. At default scaling, a 400x300
				// control gives limits of 440x390.
				var formWidth  = ((Control)setupControl).Width  + formWidthIndent;
				var formHeight = ((Control)setupControl).Height + formHeightIndent;
				// The using block disposes the form. The finally block below disposes the setup
				// control separately, even when ShowDialog throws.
				using (var setupForm = new SingleControlSetupForm(setupControl) {Font = SystemFonts.MessageBoxFont, HelpButton = false, TopMost = true})
				{
					// Без проверки строка далее могла вызывать краш TypeInitializationException !!!
					if (String.IsNullOrWhiteSpace(setupForm.Text))
						setupForm.Text = imageSource.Description.DisplayName?.ToString() ?? imageSource.Description.Name;

					// Если текущий размер формы с template не влезет, то устанавливаем расчетные размеры чтобы влезла без скроллбара
					if (setupForm.Width > formWidth)
						setupForm.Width = formWidth;

					// Both checks only shrink the form and never enlarge it.
					if (setupForm.Height > formHeight)
						setupForm.Height = formHeight;

					return owner != null ? setupForm.ShowDialog(owner) : setupForm.ShowDialog();
				}
			}
			finally
			{
				((Control)setupControl).Dispose();
			}
		}
	}
}
