/*
 * Localizes tool strips by walking their items and binding each item's Text and ToolTipText when
 * they hold string ids. Each item's localization is kept in a static map keyed by the item, which
 * stops an item from being bound twice. An item's entry is removed and disposed when the item is
 * disposed. Drop-down items are walked recursively, so nested menu entries are covered too.
 */
#nullable enable

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms;

internal class ToolStripLocalizer : ControlLocalizer
{
    /// <summary>
    /// Items with no string ids are stored with a null value, so they are still recorded and not
    /// examined again.
    /// </summary>
    private static readonly ConcurrentDictionary<ToolStripItem, ElementLocalization>
        _localizedItems = new();

    public static ToolStripLocalizer Instance { get; } = new();

    protected override bool CanLocalize(Control control)
    {
        return control is ToolStrip;
    }

    protected override IReadOnlyCollection<LocalizationBinding>? CreateBindings(LocalizationScope scope, Control control)
    {
        if (control is not ToolStrip toolStrip) return null;
        // Items are localized one by one through LocalizeItem. The strip's own bindings come from
        // the base class afterwards.
        foreach (var element in toolStrip.Items) if (element is ToolStripItem item) LocalizeItem(scope, item);

        return base.CreateBindings(scope, control);
    }

    private static IReadOnlyCollection<LocalizationBinding>? CreateBindings(LocalizationScope scope,
        ToolStripItem item)
    {
        List<LocalizationBinding>? list = null;

        var text = item.Text;
        // For Text "%Save%", the id "Save" goes through GetStringId with the scope, and the raw
        // "%Save%" is kept as the fallback.
        if (Utility.ExtractStringId(text) is { } stringId)
            (list ??= new List<LocalizationBinding>(2)).Add(
                new ToolStripItemTextLocalizationBinding(item, GetStringId(scope, stringId), text));

        var toolTipText = item.ToolTipText;
        if (Utility.ExtractStringId(toolTipText) is { } toolTipStringId)
            (list ??= new List<LocalizationBinding>(1)).Add(
                new ToolStripItemToolTipTextLocalizationBinding(item, GetStringId(scope, toolTipStringId),
                    toolTipText));

        return list;
    }

    public static void LocalizeItem(LocalizationScope scope, ToolStripItem item)
    {
        if (_localizedItems.TryGetValue(item, out var localization)) return;

        var bindings = CreateBindings(scope, item);
        if (bindings != null)
        {
            localization = new ElementLocalization(bindings);
            localization.NotifyChanged();
            Locale.ObserveCurrentChanged(localization);
        }

        // TryAdd settles a race when two callers localize the same item at once. Only the winner
        // recurses into children and hooks Disposed, and the loser disposes what it built.
        if (_localizedItems.TryAdd(item, localization))
        {
            if (item is ToolStripDropDownItem dropDown)
                foreach (var element in dropDown.DropDownItems)
                    if (element is ToolStripItem childItem)
                        LocalizeItem(scope, childItem);

            item.Disposed += OnItemDisposed;
        }
        else
        {
            localization?.Dispose();
        }
    }

    private static void OnItemDisposed(object? sender, EventArgs e)
    {
        if (sender is not ToolStripItem item) return;

        item.Disposed -= OnItemDisposed;

        if (_localizedItems.TryRemove(item, out var localization)) localization?.Dispose();
    }
}
