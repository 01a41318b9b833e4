/*
 * Handles ToolStrip controls: before binding the strip's own Text through the base class, it
 * localizes every item, binding each item's Text and ToolTipText separately and recursing into
 * drop-down items. Items are tracked in their own static dictionary, apart from the control
 * dictionary, so each item is bound once and its localization is disposed together with the item.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal class ToolStripLocalizer : ControlLocalizer
	{
		public new static ToolStripLocalizer Instance
		{
			get;
		} = new ToolStripLocalizer();

		static readonly ConcurrentDictionary<ToolStripItem, ElementLocalization> _localizedItems =
			new ConcurrentDictionary<ToolStripItem, ElementLocalization>();

		protected override bool CanLocalize(Control control)
		{
			return control is ToolStrip;
		}

		protected override IReadOnlyCollection<LocalizationBinding> CreateBindings(LocalizationScope scope, Control control)
		{
			// Items are not controls and never reach ControlLocalizer's child loop, so they are
			// walked here.
			ToolStrip toolStrip = (ToolStrip)control;

			foreach (ToolStripItem item in toolStrip.Items)
			{
				LocalizeItem(scope, item);
			}

			return base.CreateBindings(scope, control);
		}

		static IReadOnlyCollection<LocalizationBinding> CreateBindings(LocalizationScope scope, ToolStripItem item)
		{
			List<LocalizationBinding> bindings = null;

			string text = item.Text;
			string stringId = Utility.ExtractStringId(text);
			if (stringId != null)
			{
				// A capacity of two covers the Text binding plus a possible tooltip binding.
				bindings = new List<LocalizationBinding>(2)
				{
					new ToolStripItemTextLocalizationBinding(item, scope.GetFullStringId(stringId), text),
				};
			}

			string toolTipText = item.ToolTipText;
			string toolTipStringId = Utility.ExtractStringId(toolTipText);
			if (toolTipStringId != null)
			{
				if (bindings == null)
				{
					bindings = new List<LocalizationBinding>();
				}

				bindings.Add(new ToolStripItemToolTipTextLocalizationBinding(item, scope.GetFullStringId(toolTipStringId), toolTipText));
			}

			return bindings;
		}

		public static void LocalizeItem(LocalizationScope scope, ToolStripItem item)
		{
			ElementLocalization localization;
			if (_localizedItems.TryGetValue(item, out localization))
			{
				return;
			}

			IReadOnlyCollection<LocalizationBinding> bindings = CreateBindings(scope, item);
			if (bindings != null)
			{
				localization = new ElementLocalization(bindings);
				localization.NotifyChanged();
				Locale.ObserveCurrentChanged(localization);
			}

			// A null localization is stored for items without markers so they are skipped next
			// time; only the caller that stored the entry visits the drop-down children and
			// subscribes to Disposed.
			if (_localizedItems.TryAdd(item, localization))
			{
				if (item is ToolStripDropDownItem dropDownItem)
				{
					foreach (ToolStripItem subItem in dropDownItem.DropDownItems)
					{
						LocalizeItem(scope, subItem);
					}
				}

				item.Disposed += OnItemDisposed;
			}
			else
			{
				// Another caller stored this item first, so the localization built here is
				// discarded.
				localization.Dispose();
			}
		}

		static void OnItemDisposed(object sender, EventArgs e)
		{
			ToolStripItem item = (ToolStripItem)sender;
			item.Disposed -= OnItemDisposed;

			ElementLocalization elementLocalization;
			if (_localizedItems.TryRemove(item, out elementLocalization))
			{
				elementLocalization?.Dispose();
			}
		}
	}
}
