/*
 * Attaches a localized tooltip to a control and keeps it current as the locale changes. Each
 * control has at most one tooltip localization in a static map. Setting a new tooltip disposes the
 * previous one, and disposing the control removes and disposes its entry.
 */
#nullable enable

using System;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms;

public static class ToolTipExtenions
{
    private static readonly ConcurrentDictionary<Control, ElementLocalization>
        _localizedControls = new();

    private static void OnControlDisposed(object? sender, EventArgs e)
    {
        if (sender is not Control control) return;

        control.Disposed -= OnControlDisposed;

        if (_localizedControls.TryRemove(control, out var localization)) localization?.Dispose();
    }

    public static void SetLocalizedToolTip(this ToolTip toolTip, Control control, LocalizationScope scope,
        string stringId, string? fallback = null)
    {
        Verify.Argument.IsNotNull(toolTip, nameof(toolTip));
        Verify.Argument.IsNotNull(control, nameof(control));
        Verify.Argument.IsNotNull(scope, nameof(scope));

        // A control that is already disposed will not raise Disposed again, so an entry added for
        // it would never be removed.
        if (control.IsDisposed) return;

        if (_localizedControls.TryRemove(control, out var localization)) localization?.Dispose();

        localization = new ElementLocalization(new LocalizationBinding[]
        {
            new ToolTipLocalizationBinding(toolTip, control, scope.GetFullStringId(stringId), fallback)
        });

        // If another call added an entry for this control in the meantime, that entry is kept, and
        // this one is disposed before it starts observing locale changes.
        if (!_localizedControls.TryAdd(control, localization))
        {
            localization.Dispose();
            return;
        }

        // The text is applied once right away instead of waiting for the next locale change.
        localization.NotifyChanged();
        Locale.ObserveCurrentChanged(localization);

        control.Disposed += OnControlDisposed;
    }

    public static void SetLocalizedToolTip(this ToolTip toolTip, Control control, string stringId,
        string? fallback = null)
    {
        SetLocalizedToolTip(toolTip, control, LocalizationScope.Root, stringId, fallback);
    }

    private sealed class ToolTipLocalizationBinding : StringLocalizationBinding
    {
        public ToolTipLocalizationBinding(ToolTip toolTip, Control control, string stringId, string? fallback)
            : base(stringId, fallback)
        {
            ToolTip = toolTip;
            Control = control;
        }

        public ToolTip ToolTip { get; }

        public Control Control { get; }

        public override void UpdateValue()
        {
            ToolTip.SetToolTip(Control, GetString());
        }
    }
}
