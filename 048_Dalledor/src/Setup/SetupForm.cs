/*
 * Puts each setup control on its own tab page and sizes the dialog to fit the largest one. Only
 * the control on the selected tab is activated. A tab switch deactivates the control of the page
 * recorded in _prevTab and activates the new page's control through the base methods. The initial
 * tab is activated on Load, after the base Load handler has reset the buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Verify;

namespace Dalledor.Setup
{
	/// <summary>
	/// Форма для работы с параметрами пользователя, конфигурации и т.д.
	/// Набор закладок
	/// </summary>
	public partial class SetupForm : BaseSetupForm
	{
		private const int MIN_HEIGHT = 200;
		private TabPage _prevTab;
		private ISetupControl _currentControl;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="SetupForm" />.
		/// </summary>
		/// <param name="controls">Список контролов с закладками.</param>
		public SetupForm(IReadOnlyCollection<ISetupControl> controls) : base(controls)
		{
			InitializeComponent();
			var scontrols = new Collection<ISetupControl>();

			// Starts from a 340×200 minimum, and each control wider or taller raises that
			// dimension.
			var width = MIN_WIDTH;
			var height = MIN_HEIGHT;

			// добавим каждый контрол на закладку
			foreach (Control control in controls)
			{
				if (control is null)
				{
					continue;
				}

				if (control.Width > width)
				{
					width = control.Width;
				}

				if (control.Height > height)
				{
					height = control.Height;
				}

				control.Show();

				// добавим новую закладку
				var page = new TabPage(control.Text);
				page.SuspendLayout();
				page.BackColor = Control.DefaultBackColor;
				page.UseVisualStyleBackColor = true;
				page.Controls.Add(control);
				// Docking is set after the control's own size has been measured, so filling the
				// page doesn't affect the computed dialog size.
				control.Dock = DockStyle.Fill;
				page.Name = control.Name;
				_tabControl.TabPages.Add(page);
				page.ResumeLayout(false);
			}

			foreach (var item in controls)
			{
				if (item is null)
				{
					continue;
				}

				scontrols.Add(item);
			}

			var tablen = _tabControl.Height - _tabControl.DisplayRectangle.Height;

			// Adds the space around the tab display area to the largest control's size. Example:
			// if ClientSize is 363×387 and the display area is 343×318, a 400×250 control gives a
			// client size of 420×319.
			width += ClientSize.Width - _tabControl.DisplayRectangle.Width;
			height += ClientSize.Height - _tabControl.DisplayRectangle.Height;

			ClientSize = new Size(width, height);

			// With multiline tabs, resizing can change how many header rows appear. If the header
			// height moved, for example from 22 to 44, the 22-pixel difference is added to the
			// height.
			if (tablen != _tabControl.Height - _tabControl.DisplayRectangle.Height)
			{
				height += _tabControl.Height - _tabControl.DisplayRectangle.Height - tablen;
				ClientSize = new Size(width, height);
			};
		}

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="SetupForm" />.
		/// </summary>
		/// <param name="controls">Список контролов с закладками.</param>
		public SetupForm(params ISetupControl[] controls) : this((IReadOnlyCollection<ISetupControl>)controls)
		{
		}

		/// <summary>
		/// Устанавливает или получает индекс выбранной страницы.
		/// </summary>
		public int SelectedSetupPageIndex
		{
			get { return _tabControl.SelectedIndex; }
			set { _tabControl.SelectedIndex = value; }
		}

		#region OnTabChange

		private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selection changes while the form is hidden activate nothing; the Load handler
			// activates whichever page is selected at that point.
			if (!Visible)
			{
				return;
			}

			// _prevTab holds the page recorded by the last ControlShowHelper call, so its control
			// is hidden before the new one is shown.
			ControlHideHelper(_prevTab);
			ControlShowHelper(_tabControl.SelectedTab);
		}

		#endregion OnTabChange

		#region OnActivated/OnDeactivate handling

		private void SetupForm_Load(object sender, EventArgs e)
		{
			ControlShowHelper(_tabControl.SelectedTab);
		}

		private void ControlShowHelper(TabPage page)
		{
			// новый активный контрол
			_prevTab = _tabControl.SelectedTab;

			if (page is null)
			{
				return;
			}

			try
			{
				// The setup control must be the page's first child. An empty page or a
				// non-ISetupControl child throws, and the error is logged while activation is
				// skipped.
				_currentControl = (ISetupControl)page.Controls[0];
			}
			catch (Exception ex)
			{
				Log.Error("Отсутствует или некорректный SetupControl", ex);
				return;
			}

			ActivateControl(_currentControl);
		}

		private void ControlHideHelper(TabPage page)
		{
			if (page == null)
			{
				return;
			}

			ISetupControl control = null;
			try
			{
				// A failed lookup leaves control null, so nothing is deactivated for that page.
				control = (ISetupControl)page.Controls[0];
			}
			catch (Exception ex)
			{
				Log.Error("Отсутствует или некорректный SetupControl.", ex);
			}

			if (control is not null)
			{
				DeactivateControl(control);
			}
		}
		#endregion OnActivated/OnDeactivate handling
	}
}
