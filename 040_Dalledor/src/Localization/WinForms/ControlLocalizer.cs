/*
 * Localizes a control once and then its children, replacing texts written as "%Id%" with strings
 * from the current locale and refreshing them when the locale changes. Results live in one static
 * dictionary shared by this class and its subclasses, so a control already handled by any of them
 * is reported complete at once. When the control is disposed, its entry is removed and its
 * localization disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal class ControlLocalizer : IControlLocalizer
	{
		public static ControlLocalizer Instance
		{
			get;
		} = new ControlLocalizer();

		static readonly ConcurrentDictionary<Control, ElementLocalization> _localizedControls =
			new ConcurrentDictionary<Control, ElementLocalization>();

		static void OnControlDisposed(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			control.Disposed -= OnControlDisposed;

			ElementLocalization elementLocalization;
			if (_localizedControls.TryRemove(control, out elementLocalization))
			{
				elementLocalization?.Dispose();
			}
		}

		/// <summary>
		/// Binds only the control's own Text: for Text "%Save%" the id is "Save", qualified by the
		/// scope, and the whole original text is the fallback.
		/// </summary>
		protected virtual IReadOnlyCollection<LocalizationBinding> CreateBindings(LocalizationScope scope, Control control)
		{
			string text = control.Text;
			string stringId = Utility.ExtractStringId(text);
			if (stringId != null)
			{
				return new LocalizationBinding[]
				{
					new ControlTextLocalizationBinding(control, scope != null ? scope.GetFullStringId(stringId) : stringId, text),
				};
			}

			return null;
		}

		protected virtual bool CanLocalize(Control control)
		{
			return true;
		}

		public LocalizationResult TryLocalize(LocalizationScope scope, Control control)
		{
			Verify.Argument.IsNotNull(control, nameof(control));

			ElementLocalization localization;
			if (_localizedControls.TryGetValue(control, out localization))
			{
				return LocalizationResult.Completed(localization);
			}
			if (control.IsDisposed)
			{
				return LocalizationResult.NoLocalizationAvailable;
			}
			if(!CanLocalize(control))
			{
				return LocalizationResult.TryNextLocalizer;
			}
			Locales.LoadFromAssembly(control.GetType().Assembly);

			IReadOnlyCollection<LocalizationBinding> bindings = CreateBindings(scope, control);
			if (bindings != null && bindings.Count != 0)
			{
				localization = new ElementLocalization(bindings);
				localization.NotifyChanged();
				Locale.ObserveCurrentChanged(localization);
			}

			// A null localization is stored too, which marks controls without markers as visited.
			// If another caller stored this control first, that entry wins and the localization
			// built here is disposed.
			if(_localizedControls.TryAdd(control, localization))
			{
				foreach(object subControl in control.Controls)
				{
					((Control)subControl).Localize(scope);
				}

				control.Disposed += OnControlDisposed;
			}
			else
			{
				localization?.Dispose();
				_localizedControls.TryGetValue(control, out localization);
			}

			return LocalizationResult.Completed(localization);
		}
	}
}
