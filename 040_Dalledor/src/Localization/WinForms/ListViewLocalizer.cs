/*
 * Handles ListView controls by binding each column header whose text is a "%Id%" marker; headers
 * without a marker are left as they are.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal class ListViewLocalizer : ControlLocalizer
	{
		public new static ListViewLocalizer Instance
		{
			get;
		} = new ListViewLocalizer();

		protected override bool CanLocalize(Control control)
		{
			return control is ListView;
		}

		protected override IReadOnlyCollection<LocalizationBinding> CreateBindings(LocalizationScope scope, Control control)
		{
			ListView listView = (ListView)control;
			List<LocalizationBinding> bindings = new List<LocalizationBinding>(listView.Columns.Count);

			foreach (ColumnHeader columnHeader in listView.Columns)
			{
				string text = columnHeader.Text;
				string stringId = Utility.ExtractStringId(text);
				if (stringId != null)
				{
					// The fallback here is the id without its percent signs, not the original
					// header text.
					bindings.Add(new ColumnHeaderTextLocalizationBinding(columnHeader,
						scope != null ? scope.GetFullStringId(stringId) : stringId, stringId));
				}
			}

			// Returning null when no header matched makes ControlLocalizer store the list view
			// with no localization.
			return bindings.Count > 0 ? bindings : null;
		}
	}
}
