using System.ComponentModel;
using System.Windows.Forms;
using Dalledor.Systems.Config;
using Dalledor.Systems.Controls;

namespace Dalledor.Systems.Forms
{
    /// <summary>
    /// Окно просмотра конфигурации.
    /// </summary>
    public class ConfigurationViewerForm : Form
    {
        #region Private Fields

        private readonly Configuration _config;
        private readonly ConfigurationViewer _viewer;

        #endregion

        #region Designer Fields

        private IContainer components = null;

        #endregion

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="config">Просматриваемая конфигурация.</param>
        public ConfigurationViewerForm(Configuration config)
        {
            Verify.Argument.IsNotNull(config, "config");
            _config = config;
            InitializeComponent();
            // The viewer is created after InitializeComponent, so it is placed in the finished
            // form. Setting Parent adds it to Controls, so it is disposed with the form, and Dock
            // fills the client area. Assigning Configuration fills the list and subscribes to the
            // configuration's events.
            _viewer = new ConfigurationViewer()
            {
                Configuration = _config,
                Dock = DockStyle.Fill,
                Parent = this
            };
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the
        /// code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ConfigurationViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(619, 362);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ConfigurationViewerForm";
            this.Text = "Просмотр конфигурации";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
