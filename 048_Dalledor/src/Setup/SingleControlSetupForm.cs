/*
 * Hosts one setup control inside a panel and sizes the dialog to the control, resizing again
 * whenever the control resizes. The control is activated and focused on Load, and the base class
 * deactivates it on close.
 */
using System;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Verify;

namespace Dalledor.Setup
{
	using Math = System.Math;
	/// <summary>
	/// Форма для работы с параметрами пользователя, конфигурации и т.д.
	/// </summary>
	public partial class SingleControlSetupForm : BaseSetupForm
	{
		private const int MIN_HEIGHT = 10;
		private readonly ISetupControl _control;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="SingleControlSetupForm" />.
		/// </summary>
		/// <param name="setupControl">Контрол.</param>
		public SingleControlSetupForm(ISetupControl setupControl) : base(new[] { setupControl })
		{
			// The base constructor has already run BeforeSetup and the subscriptions on this
			// control. A null control passes there, because the base skips nulls, and is rejected
			// here.
			Argument.IsNotNull(setupControl, nameof(setupControl));
			Argument.IsTrue(setupControl is Control, nameof(setupControl), "setupControl must be derived from Control class.");

			var control = (Control)setupControl;

			// сначало инициализируем компоненты
			InitializeComponent();

			Text = control.Text;
			// Sizing runs before and again after the control joins the panel. Resize is subscribed
			// before adding, so any size change from being parented also resizes the form.
			ResizeFormBy(control);

			control.Resize += OnControlResize;
			_container.SuspendLayout();
			_container.Controls.Add(control);
			_container.ResumeLayout(false);
			ResizeFormBy(control);

			_control = setupControl;
		}

		#region Form handling

		private void SetupForm_Load(object sender, EventArgs e)
		{
			ControlShowHelper();
		}

		private void ResizeFormBy(Control control)
		{
			// The minimum is 340 wide but only 10 high, so short controls give a short dialog.
			var width = Math.Max(MIN_WIDTH, control.Width);
			var height = Math.Max(MIN_HEIGHT, control.Height);

			width += ClientSize.Width - _container.DisplayRectangle.Width;
			height += ClientSize.Height - _container.DisplayRectangle.Height;

			var tablen = _container.Height - _container.DisplayRectangle.Height;

			ClientSize = new System.Drawing.Size(width, height);

			// If the panel's non-display height changed after the resize, the difference is added
			// to the height and the client size is set again.
			if (tablen != _container.Height - _container.DisplayRectangle.Height)
			{
				height += _container.Height - _container.DisplayRectangle.Height - tablen;
				ClientSize = new System.Drawing.Size(width, height);
			};
		}
		#endregion Form handling


		#region OnActivated/OnDeactivate handling

		private void ControlShowHelper()
		{
			ActivateControl(_control);

			// The cast and Focus are wrapped, so a failure is logged and loading goes on.
			try
			{
				((Control)_control).Focus();
			}
			catch (Exception ex)
			{
				Log.Error("Отсутствует или некорректный SetupControl.", ex);
			}
		}

		private void ControlHideHelper()
		{
			DeactivateControl(_control);
		}
		#endregion OnActivated/OnDeactivate handling

		private void OnControlResize(object sender, EventArgs e)
		{
			// Only Control senders can be measured; any other sender is ignored.
			if (!(sender is Control control))
			{
				return;
			}

			ResizeFormBy(control);
		}
	}
}
