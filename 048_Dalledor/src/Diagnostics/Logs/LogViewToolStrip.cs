/*
 * A toolbar control bound to a LogView. Play and pause switch the view's live updates on and off,
 * and clear empties the view. Setting LogView passes the view's filter object to Filter. Filter
 * looks up a builder registered for that exact type and builds a filter UI. The UI's items are
 * placed in front of the filter separator, and the previous UI is removed and disposed first. The
 * strip stays disabled while no view is assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Diagnostics.Logs
{
	[SupportedOSPlatform("windows")]
	[DesignerCategory("")]
	public class LogViewToolStrip: UserControl
	{
		#region UI builders
		public interface IFilterUIBuilder
		{
			IFilterUI Build(object filter);
		}

		public interface IFilterUI: IDisposable
		{
			IReadOnlyList<ToolStripItem> Items { get; }
		}

		/// <summary>
		/// Keyed by the filter's exact runtime type, so the lookup in Filter does not walk base
		/// types. Registering a type again replaces its earlier builder, and every toolbar instance
		/// shares this table.
		/// </summary>
		private static readonly Dictionary<Type, IFilterUIBuilder> _uiBuilders = new();

		public static void RegisterUIBuilder(Type type, IFilterUIBuilder builder)
		{
			Verify.Argument.IsNotNull(type, nameof(type));
			Verify.Argument.IsNotNull(builder, nameof(builder));

			_uiBuilders[type] = builder;
		}
		#endregion

		#region Resources
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(Dalledor) + "." + nameof(Diagnostics) + "." + nameof(Logs) + "." + nameof(LogViewToolStrip));

		private static IIconResource PlayIcon { get; } = MakeIconResource("play", new[] {16, 24, 32});
		private static IIconResource PauseIcon { get; } = MakeIconResource("pause", new[] { 16, 24, 32 });

		private static IIconResource MakeIconResource(string name, params int[] sizes)
		{
			return new AssemblyEmbeddedResourceIcon(typeof(LogViewToolStrip).Assembly, "Dalledor.Logs.Appenders.LogViewAppender.Icons." + name + "-{0}.png", sizes);
		}
		#endregion

		LogView _logView;
		object _filter;
		IFilterUI _filterUI;

		private IContainer components;
		private ToolStrip _toolStrip;
		private ToolStripLabel _filterLabel;
		private ToolStripSeparator _filterSeparator;
		private ToolStripButton _btnPlay;
		private ToolStripButton _btnPause;
		private ToolStripButton _btnClear;

		public LogViewToolStrip()
		{
			InitializeComponent();

			// Runs after InitializeComponent so the items it applies to already exist.
			this.Localize(LocalizationScope);

			_btnPlay.BindIcon(PlayIcon, 16);
			_btnPause.BindIcon(PauseIcon, 16);

			// Stays disabled until a LogView is assigned; the LogView setter turns it back on.
			_toolStrip.Enabled = false;

		}

		public LogView LogView
		{
			get => _logView;
			set
			{
				_logView = value;

				// A null view, or a view without a filter, yields a null Filter, which removes any
				// filter items.
				Filter = _logView?.Filter?.FilterObject;

				_toolStrip.Enabled = _logView != null;
			}
		}

		object Filter
		{
			get => _filter;
			set
			{
				// This is a reference comparison, so assigning the same filter object again keeps
				// the existing UI instead of rebuilding it.
				if(_filter != value)
				{
					// The old UI is torn down before the field changes, so its items never sit in
					// the strip beside the new ones.
					FilterUI = null;
					_filter = value;

					// Types without a registered builder get no filter items, which leaves the
					// label and separator hidden.
					if(_filter != null && _uiBuilders.TryGetValue(_filter.GetType(), out IFilterUIBuilder builder))
					{
						FilterUI = builder.Build(_filter);
					}
				}
			}
		}

		IFilterUI FilterUI
		{
			get => _filterUI;
			set
			{
				if(_filterUI != value)
				{
					if(_filterUI != null)
					{
						// The toolbar disposes every item it was given, so a builder must not
						// reuse items once its UI has been replaced.
						foreach(ToolStripItem item in _filterUI.Items)
						{
							_toolStrip.Items.Remove(item);
							item.Dispose();
						}

						_filterUI.Dispose();
					}

					_filterUI = value;

					if(_filterUI?.Items is { Count: > 0 })
					{
						_filterSeparator.Available = true;
						_filterLabel.Available = true;

						// Inserting at the separator's index pushes the separator right each time.
						// With items a and b, the strip label, separator, play becomes label, a,
						// b, separator, play.
						int index = _toolStrip.Items.IndexOf(_filterSeparator);

						foreach(ToolStripItem item in _filterUI.Items)
						{
							_toolStrip.Items.Insert(index++, item);
						}
					}
					else
					{
						// A UI with zero items is still kept in _filterUI and disposed on the next
						// change, but it shows nothing.
						_filterSeparator.Available = false;
						_filterLabel.Available = false;
					}
				}
			}
		}

		void OnPlayClick(object sender, EventArgs e)
		{
			// Play and pause keep exactly one of the two buttons checked; without a view the click
			// is ignored.
			if(_logView == null) return;
			_logView.EnableUpdates = true;
			_btnPlay.Checked = true;
			_btnPause.Checked = false;
		}

		void OnPauseClick(object sender, EventArgs e)
		{
			if(_logView == null) return;
			_logView.EnableUpdates = false;
			_btnPlay.Checked = false;
			_btnPause.Checked = true;
		}

		void OnClearClick(object sender, EventArgs e)
		{
			_logView?.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fixes the item order as label, filter separator, play, pause, separator, clear. Equal
		/// minimum and maximum heights pin the control to 25 px, and play starts checked.
		/// </summary>
		private void InitializeComponent()
		{
			_toolStrip = new ToolStrip();
			_btnPlay = new ToolStripButton();
			_btnPause = new ToolStripButton();
			_btnClear = new ToolStripButton();
			_filterLabel = new ToolStripLabel();
			_filterSeparator = new ToolStripSeparator();
			var toolStripSeparator1 = new ToolStripSeparator();
			_toolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// _filterLabel
			// 
			_filterLabel.Name = "_filterLabel";
			_filterLabel.Available = false;
			_filterLabel.Size = new Size(53, 22);
			_filterLabel.Text = "%Filter%";
			// 
			// _filterSeparator
			// 
			_filterSeparator.Name = "_filterSeparator";
			_filterSeparator.Available = false;
			_filterSeparator.Size = new Size(6, 25);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 25);
			// 
			// _toolStrip
			// 
			_toolStrip.Items.AddRange(new ToolStripItem[] { _filterLabel, _filterSeparator, _btnPlay, _btnPause, toolStripSeparator1, _btnClear });
			_toolStrip.Location = new Point(0, 0);
			_toolStrip.Name = "_toolStrip";
			_toolStrip.Size = new Size(563, 25);
			_toolStrip.TabIndex = 5;
			// 
			// _btnPlay
			// 
			_btnPlay.Checked = true;
			_btnPlay.CheckState = CheckState.Checked;
			_btnPlay.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnPlay.ImageTransparentColor = Color.White;
			_btnPlay.Name = "_btnPlay";
			_btnPlay.Size = new Size(23, 22);
			_btnPlay.Text = "Play";
			_btnPlay.ToolTipText = "%PlayTip%";
			_btnPlay.Click += OnPlayClick;
			// 
			// _btnPause
			// 
			_btnPause.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_btnPause.ImageTransparentColor = Color.White;
			_btnPause.Name = "_btnPause";
			_btnPause.Size = new Size(23, 22);
			_btnPause.Text = "Pause";
			_btnPause.ToolTipText = "%PauseTip%";
			_btnPause.Click += OnPauseClick;
			// 
			// _btnClear
			// 
			_btnClear.DisplayStyle = ToolStripItemDisplayStyle.Text;
			_btnClear.ImageTransparentColor = Color.Magenta;
			_btnClear.Name = "_btnClear";
			_btnClear.Size = new Size(58, 22);
			_btnClear.Text = "%Clear%";
			_btnClear.Click += OnClearClick;
			// 
			// LogViewToolStrip
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(_toolStrip);
			MaximumSize = new Size(1920, 25);
			MinimumSize = new Size(0, 25);
			Name = "LogViewToolStrip";
			Size = new Size(563, 25);
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
