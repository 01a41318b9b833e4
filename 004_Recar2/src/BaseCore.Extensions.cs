using Dalledor;
using Dalledor.Setup;
using Recar2.Controls;
using Recar2.Internals;
using System.Windows.Forms;

namespace Recar2
{
	/// <summary>
	/// Расширения для класса <see cref="BaseCore"/>.
	/// </summary>
	public static class BaseCoreExtensions
	{
		/// <summary>
		/// Показать форму настроек класса шаблонов.
		/// </summary>
		/// <param name="core">Класс обработки.</param>
		/// <param name="owner">Интерфейс представления окон, которые владеют окном любого класса.</param>
		public static DialogResult ShowSetupForm(this BaseCore core, IWin32Window owner = null)
		{
			// Only core is checked. A null owner lets ShowDialog pick the active window as owner.
			Verify.Argument.IsNotNull(core, nameof(core));

			var setups = new System.Collections.Generic.List<ISetupControl>();
			// The dialog edits the kernel's live ModelsSettings object, so the changes apply to
			// that core directly.
			setups.Add(new SetupModelsAndStencils(core._kernel.ModelsSettings));

			// The form is disposed as soon as the modal dialog closes, and its result is returned
			// to the caller.
			using (var form = new SetupForm(setups))
				return form.ShowDialog(owner);
		}

		/// <summary>
		/// Показать форму настроек моделей OpenVino.
		/// </summary>
		/// <param name="core">Класс обработки.</param>
		/// <param name="owner">Интерфейс представления окон, которые владеют окном любого класса.</param>
		public static DialogResult ShowFormSetupOpenVinoModels(this BaseCore core, IWin32Window owner = null)
		{
			Verify.Argument.IsNotNull(core, nameof(core));

			var setups = new System.Collections.Generic.List<ISetupControl>();
			setups.Add(new SetupOpenVinoModels(core._kernel.OpenVinoModelsSettings));

			using (var form = new SetupForm(setups))
				return form.ShowDialog(owner);
		}
	}
}
