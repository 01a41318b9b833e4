/*
 * Localizes the column headers of a ListView. It accepts only ListView controls and builds one
 * header binding for each column whose text holds a string id. Unlike the base class, it does not
 * scan the ListView's own Text, and it returns null when no header has an id, so no
 * ElementLocalization is made.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    internal class ListViewLocalizer : ControlLocalizer
    {
        public static new ListViewLocalizer Instance { get; } = new ListViewLocalizer();

        protected override bool CanLocalize(Control control)
        {
            return control is ListView;
        }

        protected override IReadOnlyCollection<LocalizationBinding>? CreateBindings(LocalizationScope? scope, Control control)
        {
            var listView = control as ListView;

            if (listView == null)
            {
                return null;
            }

            if (listView.Columns.Count == 0)
            {
                return null;
            }

            var list = new List<LocalizationBinding>(listView.Columns.Count);

            foreach (ColumnHeader column in listView.Columns)
            {
                string? stringId = Utility.ExtractStringId(column.Text);

                if (stringId != null)
                {
                    // The binding's fallback is the extracted id itself, while its lookup id has
                    // the scope applied.
                    list.Add(new ColumnHeaderTextLocalizationBinding(column, GetStringId(scope, stringId), stringId));
                }
            }

            if (list.Count <= 0)
            {
                return null;
            }

            return list;
        }
    }
}
