/*
 * Attaches localized tooltips to controls through a ToolTip, with one entry per control in a
 * static dictionary shared by all ToolTip instances. Each call replaces the control's previous
 * tooltip localization, applies the text immediately, keeps it updated on locale changes, and
 * drops it when the control is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	public static class ToolTipExtenions
	{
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

		public static void SetLocalizedToolTip(this ToolTip toolTip, Control control, LocalizationScope scope, string stringId,
			string fallback = null)
		{
			Verify.Argument.IsNotNull(toolTip, nameof(toolTip));
			Verify.Argument.IsNotNull(control, nameof(control));
			Verify.Argument.IsNotNull(scope, nameof(scope));

			if (!control.IsDisposed)
			{
				ElementLocalization elementLocalization;
				// Removing and disposing the old entry first lets a repeated call change the id or
				// scope; without this step TryAdd would fail and the new binding would be
				// discarded.
				if (_localizedControls.TryRemove(control, out elementLocalization))
				{
					elementLocalization?.Dispose();
				}

				elementLocalization = new ElementLocalization(new LocalizationBinding[]
				{
					new ToolTipLocalizationBinding(toolTip, control, scope.GetFullStringId(stringId), fallback),
				});

				// If a concurrent caller stored an entry first, this localization is disposed
				// without ever being applied.
				if(_localizedControls.TryAdd(control, elementLocalization))
				{
					elementLocalization.NotifyChanged();
					Locale.ObserveCurrentChanged(elementLocalization);
					control.Disposed += OnControlDisposed;
				}
				else
				{
					elementLocalization.Dispose();
				}
			}
		}

		/// <summary>
		/// Resolves ids in the root scope.
		/// </summary>
		public static void SetLocalizedToolTip(this ToolTip toolTip, Control control, string stringId, string fallback = null)
		{
			SetLocalizedToolTip(toolTip, control, LocalizationScope.Root, stringId, fallback);
		}

		sealed class ToolTipLocalizationBinding : StringLocalizationBinding
		{
			public ToolTipLocalizationBinding(ToolTip toolTip, Control control, string stringId, string fallback) :
				base(stringId, fallback)
			{
				ToolTip = toolTip;
				Control = control;
			}

			public ToolTip ToolTip
			{
				get;
			}

			public Control Control
			{
				get;
			}

			public override void UpdateValue()
			{
				// SetToolTip is keyed by the control, so this text replaces whatever this ToolTip
				// showed for that control.
				ToolTip.SetToolTip(Control, GetString());
			}
		}
	}
}
