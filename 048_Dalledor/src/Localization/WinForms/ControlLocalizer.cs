/*
 * Turns string-id markers in a control's Text into live locale bindings and remembers, per
 * control, what it built. TryLocalize gets bindings from the overridable CreateBindings, wraps
 * them in an ElementLocalization that is filled at once and then registered for locale changes,
 * records the control in a shared dictionary, and then sends every child control back through the
 * Localize extension. Subclasses choose which controls they accept with CanLocalize and replace
 * CreateBindings, but they share the same dictionary. When a recorded control is disposed, its
 * entry is removed and its localization disposed.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    internal class ControlLocalizer : IControlLocalizer
    {
        public static ControlLocalizer Instance { get; } = new ControlLocalizer();

        /// <summary>
        /// Static, so every subclass instance uses it; a null value marks a control that was
        /// handled but had no bindings, so it is not scanned again.
        /// </summary>
        private static readonly ConcurrentDictionary<Control, ElementLocalization> _localizedControls = new ConcurrentDictionary<Control, ElementLocalization>();

        private static void OnControlDisposed(object? sender, System.EventArgs e)
        {
            var control = (Control) sender!;

            control.Disposed -= OnControlDisposed;

            // The entry is removed before disposing, so a later TryLocalize on this control never
            // receives a disposed localization from the dictionary.
            if (_localizedControls.TryRemove(control, out ElementLocalization? localization))
            {
                localization?.Dispose();
            }
        }

        protected static string GetStringId(LocalizationScope? scope, string stringId)
        {
#pragma warning disable IDE0270 // Use coalesce expression
            if (scope == null)
            {
                return stringId; // If scope == null, don't apply the scope.
            }
#pragma warning restore IDE0270 // Use coalesce expression

            return scope.GetFullStringId(stringId);
        }

        /// <summary>
        /// Adds a text binding when the control's Text holds a string id, creating the list only on
        /// first use, and returns whether it added one; bindings is left untouched otherwise.
        /// </summary>
        protected static bool TryLocalizeText([MaybeNull] ref List<LocalizationBinding>? bindings, LocalizationScope? scope, Control control)
        {
            string text = control.Text;
            string? stringId = Utility.ExtractStringId(text);

            if (stringId != null)
            {
                var localization = new ControlTextLocalizationBinding(control, GetStringId(scope, stringId), text);

                if (bindings == null)
                {
                    bindings = new List<LocalizationBinding>();
                }

                bindings.Add(localization);
                return true;
            }

            return false;
        }

        protected virtual IReadOnlyCollection<LocalizationBinding>? CreateBindings(LocalizationScope? scope, Control control)
        {
            string text = control.Text;
            string? stringId = Utility.ExtractStringId(text);

            if (stringId != null)
            {
                return new LocalizationBinding[] { new ControlTextLocalizationBinding(control, GetStringId(scope, stringId), text) };
            }

            return null;
        }

        protected virtual bool CanLocalize(Control control)
        {
            return true;
        }

        public LocalizationResult TryLocalize(LocalizationScope? scope, Control control)
        {
            Verify.Argument.IsNotNull(control, nameof(control));

            // A control already in the dictionary is never rebuilt; its stored entry, which may be
            // null, is reported as completed.
            if (_localizedControls.TryGetValue(control, out ElementLocalization? localization))
            {
                return LocalizationResult.Completed(localization);
            }

            // A disposed control ends the chain without localizing, because
            // NoLocalizationAvailable counts as completed.
            if (control.IsDisposed)
            {
                return LocalizationResult.NoLocalizationAvailable;
            }

            if (!CanLocalize(control))
            {
                return LocalizationResult.TryNextLocalizer;
            }

            Locales.LoadFromAssembly(control.GetType().Assembly);
            IReadOnlyCollection<LocalizationBinding>? bindings = CreateBindings(scope, control);

            if (bindings != null && bindings.Count > 0)
            {
                localization = new ElementLocalization(bindings);
                // Current-locale strings are applied right away, before the localization is
                // registered for later changes.
                localization.NotifyChanged();
                Locale.ObserveCurrentChanged(localization);
            }

            // TryAdd also runs when localization is null, so controls without ids are recorded
            // too. If another call stored this control first, the new localization is disposed and
            // the stored one is reported; only the call that stored the entry visits the children
            // and hooks Disposed.
            if (_localizedControls.TryAdd(control, localization))
            {
                foreach (Control childControl in control.Controls)
                {
                    // Each child goes through the whole localizer chain again, with the same
                    // scope.
                    childControl.Localize(scope);
                }
                control.Disposed += OnControlDisposed;
            }
            else
            {
                localization?.Dispose();
                _ = _localizedControls.TryGetValue(control, out localization);
            }

            return LocalizationResult.Completed(localization);
        }
    }
}
