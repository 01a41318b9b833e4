/*
 * Shows a log view for one video channel in a dialog that is centred on its parent. The
 * constructor localizes the title, showing the channel number one-based. When the view exposes a
 * configurable filter, the constructor narrows it to the logger named for that channel.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Recar2.Core.UI;

namespace Recar2.Core.Forms
{
	/// <summary>
	/// Форма для отображения лога видеоканала.
	/// </summary>
	public class VideoChannelLogForm : Form
	{
		#region Инициализация и деинициализация

		/// <summary>
		/// Создает новую форму лога видеоканала.
		/// </summary>
		public VideoChannelLogForm(int videoChannelId)
		{
			InitializeComponent();

			Font = SystemFonts.MessageBoxFont;
			// The id is zero-based, so channel 0 appears as "Video Channel 1 Log" in the default
			// text.
			Text = string.Format(Locale.Current.Culture, Locale.Current.GetString(LocalizationScope + "Title", "Video Channel {0} Log"), videoChannelId + 1);
			Icon = Recar2.Properties.Resources.logIcon;
			
			// If there is no filter, or its object is not a ConfigurableFilter, the view keeps its
			// default filtering.
			if (logView.Filter != null)
			{
				var filter = logView.Filter.FilterObject as Dalledor.Diagnostics.Logs.ConfigurableFilter;
				if (filter != null)
				{
					filter.AllowAllLoggers = false;
					filter.AllowedLoggers = new[] { UIUtils.GetLogNameForChannel(videoChannelId) };
				}
			}
		}

		#endregion

		#region Конструктор формы

		private System.ComponentModel.IContainer components = null;

		#region Локализация

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.VideoChannelLogForm");

		#endregion

		/// <summary>
		/// Очищает все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">true, если следует высвободить все управляемые ресурсы, иначе false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		Dalledor.Diagnostics.Logs.LogView logView;

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.logView = new Dalledor.Diagnostics.Logs.LogView();
			this.SuspendLayout();
			// 
			// logView
			// 
			this.logView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logView.Location = new System.Drawing.Point(0, 0);
			this.logView.Name = "logView";
			this.logView.Size = new System.Drawing.Size(531, 165);
			this.logView.TabIndex = 2;
			// 
			// LogForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(531, 165);
			this.Controls.Add(this.logView);
			this.IsMdiContainer = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LogForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Лог";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
