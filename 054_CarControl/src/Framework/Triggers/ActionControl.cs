/*
 * Shows one action in the trigger editor as a header row with an icon and the factory's display
 * name. If the factory's setup control is a WinForms Control, it is placed under the header,
 * indented 15 pixels, and the header grows to hold it. Configuration asks that setup control to
 * build a new configuration on every read. InitializeComponent creates the label and icon, so the
 * constructor must call it before filling them in.
 */
namespace CarControl.Framework.Triggers
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CarControl.Framework.Triggers.Resources;
    using Dalledor;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Элемент управления, отображаемый в интерфейсе для действия.
    /// </summary>
    public sealed class ActionControl : UserControl
    {
        #region Fields

        private readonly IConfigurableControl _configurableControl;
        private IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Инициализирует <see cref="ActionControl"/>.
        /// </summary>
        /// <param name="configurableControl">Настраиваемый элемент управления.</param>
        /// <param name="actionFactory">Фабрика действий.</param>
        /// <exception cref="NullReferenceException"><paramref name="actionFactory"/> is <c>null</c>.</exception>
        /// <exception cref="NullReferenceException"><paramref name="configurableControl"/> is <c>null</c>.</exception>
        public ActionControl(IConfigurableControl configurableControl, IActionFactory actionFactory)
        {
            // Both arguments are checked before any field is assigned or any child control is
            // created.
            Argument.IsNotNull(actionFactory, nameof(actionFactory));
            Argument.IsNotNull(configurableControl, nameof(configurableControl));
            this._configurableControl = configurableControl;
            this.ActionFactory = actionFactory;
            this.InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            this._pbActionIcon.Image = TriggersResources.ImgAction;
            // Here DisplayName is a plain string, already localized by the factory.
            this._lblActionName.Text = this.ActionFactory.DisplayName;

            // A setup control that is not a Control adds nothing visible. Example: a header 18
            // high and a child 60 high give a height of 78, with the child at Top 18, Left 15 and
            // a width of Width - 15.
            if (this._configurableControl is Control triggerControl)
            {
                int originalHeight = this.Height;
                this.Height += triggerControl.Height;
                triggerControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                triggerControl.Width = this.Width - 15;
                triggerControl.Left = 15;
                triggerControl.Top = originalHeight;
                // Setting Parent adds the child to Controls, so it is laid out and disposed
                // together with this control.
                triggerControl.Parent = this;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получает конфигурацию действия.
        /// </summary>
        public IActionConfiguration Configuration
        {
            get
            {
                // A new object is built on each read; the as-cast yields null if the control
                // produces something other than an IActionConfiguration.
                return this._configurableControl.CreateConfiguration() as IActionConfiguration;
            }
        }

        /// <summary>
        /// Получает фабрику действия.
        /// </summary>
        [NotNull]
        public IActionFactory ActionFactory { get; }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check keeps Dispose
            // working.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 275x18 row: a 16x16 icon at (1,1) and a label from x = 18 that ends in an
        /// ellipsis when the name is too long; DPI auto-scaling is based on 96.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblActionName = new System.Windows.Forms.Label();
            this._pbActionIcon = new System.Windows.Forms.PictureBox();
            ((ISupportInitialize)(this._pbActionIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblActionName
            // 
            this._lblActionName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._lblActionName.AutoEllipsis = true;
            this._lblActionName.Location = new Point(18, 0);
            this._lblActionName.Name = "_lblActionName";
            this._lblActionName.Size = new Size(257, 18);
            this._lblActionName.TabIndex = 1;
            this._lblActionName.Text = "//ACTION_NAME//";
            this._lblActionName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _pbActionIcon
            // 
            this._pbActionIcon.Location = new Point(1, 1);
            this._pbActionIcon.Name = "_pbActionIcon";
            this._pbActionIcon.Size = new Size(16, 16);
            this._pbActionIcon.TabIndex = 0;
            this._pbActionIcon.TabStop = false;
            // 
            // ActionControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._lblActionName);
            this.Controls.Add(this._pbActionIcon);
            this.Name = "ActionControl";
            this.Size = new Size(275, 18);
            ((ISupportInitialize)(this._pbActionIcon)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Both are created in InitializeComponent and filled in by the constructor.
        /// </summary>
        private Label _lblActionName;
        private PictureBox _pbActionIcon;

        #endregion
    }
}
