/*
 * Shows one activator in the trigger editor as an icon plus the factory's localized name. If the
 * factory's setup control is a WinForms Control, it is nested beneath that header. The header is
 * offset 15 pixels, anchored to stretch with the row, and the row's height is extended by the
 * child's height. Configuration is not stored: each read asks the setup control to create a new
 * one. The constructor builds the designer layout first, then sets the font, icon and caption,
 * then adds the setup control.
 */
namespace CarControl.Framework.Triggers
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Dalledor;
    using CarControl.Framework.Triggers.Resources;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Элемент управления, отображаемый в интерфейсе для активатора.
    /// </summary>
    public sealed class ActivatorControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// Инициализирует <see cref="ActivatorControl"/>.
        /// </summary>
        /// <param name="configurableControl">Настраиваемый компонент управления.</param>
        /// <param name="activatorFactory">Фабрика активаторов.</param>
        /// <exception cref="NullReferenceException"><paramref name="configurableControl"/> is <c>null</c>.</exception>
        /// <exception cref="NullReferenceException"><paramref name="activatorFactory"/> is <c>null</c>.</exception>
        public ActivatorControl(IConfigurableControl configurableControl, IActivatorFactory activatorFactory)
        {
            // The factory and setup control are validated before anything is stored or built.
            Argument.IsNotNull(activatorFactory, nameof(activatorFactory));
            Argument.IsNotNull(configurableControl, nameof(configurableControl));
            this._configurableControl = configurableControl;
            this.ActivatorFactory = activatorFactory;
            // This must come before the icon and label are set, because it creates them.
            this.InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            this._pbActivatorIcon.Image = TriggersResources.ImgCondition;
            // The activator factory exposes DisplayName as a string source, so its Value is read
            // once here and is not refreshed later.
            this._lblTriggerActivatorName.Text = this.ActivatorFactory.DisplayName.Value;

            // Example: a header 18 high and a setup control 40 high give a height of 58, with the
            // child at Top 18, Left 15 and a width of Width - 15. Once Parent is set, the child
            // belongs to this control's Controls and is disposed with it.
            if (this._configurableControl is Control triggerControl)
            {
                int originalHeight = this.Height;
                this.Height += triggerControl.Height;
                triggerControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                triggerControl.Width = this.Width - 15;
                triggerControl.Left = 15;
                triggerControl.Top = originalHeight;
                triggerControl.Parent = this;
            }
        }

        #endregion

        #region Fields

        private readonly IConfigurableControl _configurableControl;
        private IContainer components;

        #endregion

        #region Properties

        /// <summary>
        /// Получает конфигурацию активатора.
        /// </summary>
        public IActivatorConfiguration Configuration
        {
            get
            {
                // The as-cast gives null when the created configuration is not an
                // IActivatorConfiguration, and each read returns a different instance.
                return this._configurableControl.CreateConfiguration() as IActivatorConfiguration;
            }
        }

        /// <summary>
        /// Получает фабрику активатора.
        /// </summary>
        [NotNull]
        public IActivatorFactory ActivatorFactory { get; }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so the null check lets base disposal run
            // on its own.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 275x18 row: a 16x16 icon at (1,1) and an auto-ellipsis label starting at x =
        /// 18, scaled by DPI from 96. The placeholder caption is replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblTriggerActivatorName = new System.Windows.Forms.Label();
            this._pbActivatorIcon = new System.Windows.Forms.PictureBox();
            ((ISupportInitialize)(this._pbActivatorIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblTriggerActivatorName
            // 
            this._lblTriggerActivatorName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._lblTriggerActivatorName.AutoEllipsis = true;
            this._lblTriggerActivatorName.Location = new Point(18, 0);
            this._lblTriggerActivatorName.Name = "_lblTriggerActivatorName";
            this._lblTriggerActivatorName.Size = new Size(257, 18);
            this._lblTriggerActivatorName.TabIndex = 1;
            this._lblTriggerActivatorName.Text = "//ACTIVATOR_NAME//";
            this._lblTriggerActivatorName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _pbActivatorIcon
            // 
            this._pbActivatorIcon.Location = new Point(1, 1);
            this._pbActivatorIcon.Name = "_pbActivatorIcon";
            this._pbActivatorIcon.Size = new Size(16, 16);
            this._pbActivatorIcon.TabIndex = 0;
            this._pbActivatorIcon.TabStop = false;
            // 
            // ActivatorControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._lblTriggerActivatorName);
            this.Controls.Add(this._pbActivatorIcon);
            this.Name = "ActivatorControl";
            this.Size = new Size(275, 18);
            ((ISupportInitialize)(this._pbActivatorIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private Label _lblTriggerActivatorName;
        private PictureBox _pbActivatorIcon;

        #endregion
    }
}
