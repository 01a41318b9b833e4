/*
 * Shows a set of setup controls in a dialog with OK, Cancel, Apply and Defaults buttons, and calls
 * their lifecycle methods in order. The protected constructor checks the controls, calls
 * BeforeSetup on each, subscribes to Modified, and hides Defaults if no control supports it. On
 * Load each control gets UpdateControl. Derived forms then call ActivateControl and
 * DeactivateControl as controls are shown and hidden, and the list of active controls decides
 * whether Defaults is enabled and which controls it resets. Apply and OK apply modified controls.
 * Closing deactivates the active controls, unsubscribes from them and calls AfterSetup. Each call
 * into a control is wrapped, so an exception is logged and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;

namespace Dalledor.Setup
{
	/// <summary>
	/// Форма для работы с параметрами пользователя, конфигурации и т.д.
	/// </summary>
	public partial class BaseSetupForm : Form
	{

		/// <summary>
		/// Минимальная ширина формы.
		/// </summary>
		protected const int MIN_WIDTH = 340;

		/// <summary>
		/// Журнал для записи возможных ошибок.
		/// </summary>
		protected static readonly ILog Log = LogManager.GetLog(typeof(BaseSetupForm));
		/// <summary>
		/// The controls currently shown, in activation order. Only these are reset by Defaults and
		/// deactivated on close.
		/// </summary>
		private readonly LinkedList<ISetupControl> _activeControls;

		/// <summary>
		/// When true, Defaults first asks a Yes/No question, and any answer other than Yes cancels
		/// the reset.
		/// </summary>
		public bool AskUserOnSetDefaults { get; set; } = true;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="BaseSetupForm" />.
		/// </summary>
		public BaseSetupForm()
		{
			InitializeComponent();
			this.Localize(LocalizationScope);
			// With no controls here, BeforeSetup and the Modified subscriptions never happen, and
			// Defaults is not hidden by the constructor.
			SetupControls = Array.Empty<ISetupControl>();
			_activeControls = new LinkedList<ISetupControl>();
		}

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="BaseSetupForm" />.
		/// </summary>
		/// <param name="controls">Список контролов.</param>
		protected BaseSetupForm(IReadOnlyCollection<ISetupControl> controls)
		{
			// проверим, чтоб аргумент не был вообще пустой
			Argument.IsNotNull(controls, nameof(controls));

			// установим ссылку для возможности обратиться к контролам других типов
			SetupControls = controls;

			// инициализируем коллекцию
			_activeControls = new LinkedList<ISetupControl>();

			// сначало инициализируем компоненты
			InitializeComponent();

			// локализуем 
			this.Localize(LocalizationScope);

			// обработаем контролы
			BeforeSetup();

			// включается ли кнопка Default
			var supportsDefault = false;

			// подпишемся на все события
			foreach (var item in controls)
			{
				// Null items are allowed in the sequence and are skipped here and in every later
				// pass over SetupControls.
				if (item is null)
				{
					continue;
				}

				// контрол должен быть наследником от Control
				Argument.IsTrue(item is Control, nameof(controls), "Controls sequence contains invalid items.");
				item.Modified += OnModify;
				// The flag is OR-ed, so a single control that supports defaults keeps the Defaults
				// button visible.
				supportsDefault |= item.SupportsSetDefaults;
			}

			// если ни один дочерний элемент не поддерживает default - отключим кнопку default
			if (supportsDefault == false)
			{
				// Hiding is permanent. ActivateControl later changes only Enabled, so the button
				// stays invisible.
				_btnDefault.Visible = false;
			}
		}

		/// <summary>
		/// Коллекция контролов настроек.
		/// </summary>
		protected IEnumerable<ISetupControl> SetupControls { get; }

		#region Event handling

		private void OnLoad(object sender, EventArgs e)
		{
			UpdateControls();

			// Apply and Defaults are turned off after UpdateControls, so any Modified raised while
			// refreshing doesn't leave Apply on. Defaults waits until a supporting control is
			// activated; in SetupForm that happens in its own Load handler, which is subscribed
			// after this one and so runs later.
			_btnApply.Enabled = false;
			_btnDefault.Enabled = false;
		}

		private void _btnApply_Click(object sender, EventArgs e)
		{
			Apply();
		}

		private void _btnOK_Click(object sender, EventArgs e)
		{
			// OK closes the dialog only when Apply reports no failed control; otherwise the dialog
			// stays open with its edits.
			if (!Apply())
			{
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void _btnDefault_Click(object sender, EventArgs e)
		{
			if (AskUserOnSetDefaults && MessageBox.Show(this, Locale.Current.GetString(LocalizationScope + "SetDefaultsText"),
				Locale.Current.GetString(LocalizationScope + "SetDefaultsCaption"),
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}

			// Only active controls are reset, not every control in SetupControls.
			foreach (var control in _activeControls)
			{
				if (!control.SupportsSetDefaults)
				{
					continue;
				}

				try
				{
					control.SetDefaults();
				}
				catch (Exception ex)
				{
					// A failing control is logged and the remaining controls are still reset.
					Log.Error($"Ошибка в {nameof(ISetupControl.SetDefaults)}() контрола {control.GetType()}.", ex);
				}
			}
		}

		#endregion

		#region IClose handling

		protected override void OnClosed(EventArgs e)
		{
			// Each pass deactivates the first node, because DeactivateControl removes it from the
			// list; a foreach over the list would fail once the list changes.
			while (_activeControls.Count != 0)
			{
				DeactivateControl(_activeControls.First.Value);
			}

			foreach (var item in SetupControls)
			{
				if (item is null)
				{
					continue;
				}

				item.Modified -= OnModify;
			}
			// AfterSetup runs only after every active control has received ControlHide.
			AfterSetup();
			base.OnClosed(e);
		}

		#endregion IClose handling

		#region IActivate handling

		protected void ActivateControl(ISetupControl control)
		{
			Argument.IsNotNull(control, nameof(control));
			try
			{
				control.ControlShow();
			}
			catch (Exception ex)
			{
				Log.Error($"Ошибка в {nameof(ISetupControl.ControlShow)}() контрола {control}.", ex);
			}

			// The control is added even when ControlShow threw, so it will still be deactivated
			// later.
			_activeControls.AddLast(control);
			if (control.SupportsSetDefaults)
			{
				_btnDefault.Enabled = true;
			}
		}

		protected void DeactivateControl(ISetupControl control)
		{
			Argument.IsNotNull(control, nameof(control));
			try
			{
				control.ControlHide();
			}
			catch (Exception ex)
			{
				Log.Error($"Ошибка в {nameof(ISetupControl.ControlHide)}() контрола {control}.", ex);
			}

			_activeControls.Remove(control);

			if (control.SupportsSetDefaults)
			{
				// The remaining active controls are checked only when the removed control could
				// reset defaults. Example: with A and B both supporting defaults, hiding A leaves
				// the button on; hiding B as well turns it off.
				var supportsDefaults = _activeControls.Any(ctl => ctl.SupportsSetDefaults);

				_btnDefault.Enabled = supportsDefaults;
			}
		}

		#endregion IActivate handling

		private void BeforeSetup()
		{
			// пускаем обратный вызов к классам-наследникам
			foreach (var item in SetupControls)
			{
				if (item is null)
				{
					continue;
				}

				try
				{
					item.BeforeSetup();
				}
				catch (Exception ex)
				{
					Log.Error($"Ошибка в {nameof(ISetupControl.BeforeSetup)}() контрола {item}.", ex);
				}
			}
		}

		private void UpdateControls()
		{
			// пускаем обратный вызов к классам-наследникам
			foreach (var item in SetupControls)
			{
				if (item is null)
				{
					continue;
				}

				try
				{
					item.UpdateControl();
				}
				catch (Exception ex)
				{
					Log.Error($"Ошибка в {nameof(ISetupControl.UpdateControl)}() контрола {item}.", ex);
				}
			}
		}

		private bool Apply()
		{
			var hasErrors = false;

			// пускаем обратный вызов к классам-наследникам
			foreach (var item in SetupControls)
			{
				if (item is null)
				{
					continue;
				}

				try
				{
					// The && short-circuits, so Apply is called only on controls with IsModify
					// set, and unmodified controls count as successful.
					if (item.IsModify && item.Apply() is false)
					{
						hasErrors = true;
					}
				}
				catch (Exception ex)
				{
					Log.Error($"Ошибка в {nameof(ISetupControl.Apply)}() контрола {item}.", ex);
				}
			}

			// если все успешно - отключим кнопку
			if (hasErrors is false)
			{
				// If any control returned false, Apply stays enabled so the user can try again.
				_btnApply.Enabled = false;
			}

			return hasErrors is false;
		}

		private void AfterSetup()
		{
			// пускаем обратный вызов к классам-наследникам
			foreach (var item in SetupControls)
			{
				if (item is null)
				{
					continue;
				}

				try
				{
					item.AfterSetup();
				}
				catch (Exception ex)
				{
					Log.Error($"Ошибка в {nameof(ISetupControl.AfterSetup)}() контрола {item}.", ex);
				}

				item.Modified -= OnModify;
			}
		}

		private void OnModify(object sender, ValueModifiedEventArg args)
		{
			// The sender is cast to ISetupControl. Apply is enabled the first time a control
			// reports itself modified, and later events are ignored while it is on.
			if (((ISetupControl)sender).IsModify is false || _btnApply.Enabled)
			{
				return;
			}

			_btnApply.Enabled = true;
		}
	}
}
