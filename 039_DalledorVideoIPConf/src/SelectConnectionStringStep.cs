/*
 * Wizard step around ConnectionStringView that never blocks navigation. It refreshes the view on
 * entry and writes the chosen protocol, port and relative URL into the shared context on leaving.
 */
using System.Threading.Tasks;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
	internal class SelectConnectionStringStep : IWizardStep
	{
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope ("Video.IPConf.SelectConnectionStringStep");

		public IStringSource Title { get; } = new LocalizedString (LocalizationScope + "Title");

		public SelectConnectionStringStep ([NotNull] ConfigurationContext context)
		{
			Argument.IsNotNull (context, nameof (context));
			Context = context;
			View = new ConnectionStringView (context);
		}

		public ConnectionStringView View { get; }

		System.Windows.Forms.Control IWizardStep.View => View;

		[NotNull]
		private ConfigurationContext Context { get; }

		/// <summary>
		/// No validation: every navigation resolves to true immediately.
		/// </summary>
		public Task<bool> CanNavigate (WizardStepNavigation navigation)
		{
			return CompletedTasks.True;
		}

		/// <summary>
		/// There is no Finish case, so the values reach the context only through Leave.
		/// </summary>
		public void OnNavigation (WizardStepNavigation navigation)
		{
			switch (navigation)
			{
				case WizardStepNavigation.Enter:
					{
						View.UpdateState ();
						break;
					}

				case WizardStepNavigation.Leave:
					{
						Context.Protocol = View.Protocol;
						Context.Port = View.Port;
						Context.RelativeUrl = View.RelativeUrl;
						break;
					}
			}
		}
	}
}
