/*
 * Wizard step wrapping the address page: entering is always allowed, leaving requires the page's
 * validation, which may run a modal address scan. When leaving, the trimmed address and the scan
 * result are copied into the shared configuration context for later steps.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
    internal class SelectAddressStep : IWizardStep
    {
        #region Static Elements

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.DeviceSearchStep");

        #endregion

        #region Public Properties

		public IStringSource Title { get; } = new LocalizedString(LocalizationScope + "Title");

        public DeviceSearchStepView View { get; }

		#endregion

		#region Construction

		public SelectAddressStep(ConfigurationContext context)
		{
			Argument.IsNotNull(context, nameof(context));
			
			Context = context;
			View = new DeviceSearchStepView(context);
		}

		#endregion

		#region Implementation, Privates

		private ConfigurationContext Context { get; }

		/// <summary>
		/// Exposes the typed page through the interface as a plain Control.
		/// </summary>
		Control IWizardStep.View
		{
			get
			{
				return View;
			}
		}

		public Task<bool> CanNavigate(WizardStepNavigation navigation)
		{
			switch (navigation)
			{
				case WizardStepNavigation.Enter:
					return CompletedTasks.True;

				case WizardStepNavigation.Leave:
					return View.ValidateUserInput() ? CompletedTasks.True : CompletedTasks.False;
			}
			// Any other navigation value is refused.
			return CompletedTasks.False;
		}

        public void OnNavigation(WizardStepNavigation navigation)
		{
			if (navigation == WizardStepNavigation.Leave)
			{
				Context.Address = View.Address;
				Context.AddressScanResult = View.AddressScanResult;
			}
		}
    #endregion
    }
}
