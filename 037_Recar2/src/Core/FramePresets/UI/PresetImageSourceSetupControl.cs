/*
 * Settings control for a PresetImageSource<T> that shows two tabs: the wrapped source's own setup
 * control and a PresetsSetupControl for the presets. The constructor builds both children,
 * subscribes to their Modified events and routes them to this control's Modify. Every lifecycle
 * override except Apply calls the base first. Each override then calls the presets control, and
 * then the original-source control when that control exists.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Video.Services;
using Dalledor.Verify;

namespace Recar2.Core.FramePresets.UI
{
    /// <summary>
    /// Контрол настройки провайдера, управляющего параметрами видеозахвата аппаратными пресетами в зависимости от обстановки.
    /// </summary>
    public class PresetImageSourceSetupControl<T> : CommonSetupControl where T : class, IImageSource
    {
        /// <summary>
        /// Strings are looked up under the PresetVideoSourceSetupControl scope, not under this
        /// class's name, so resource keys must sit under that scope.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new("Recar2.Core.FramePresets.UI.PresetVideoSourceSetupControl");
        private static string GetLocalizedString(string stringId, string? fallback = null) =>
            Locale.Current.GetString(LocalizationScope + stringId, fallback);

        private IContainer? components = null;
        private TabControl _tcSettings;
        private TabPage _tpOriginalSetupControl;
        private TabPage _tpPresets;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="PresetImageSourceSetupControl{T}" />.
        /// </summary>
        /// <param name="imageSource">Провайдер, который необходимо сконфигурировать.</param>
        public PresetImageSourceSetupControl(PresetImageSource<T> imageSource)
        {
            Argument.IsNotNull(imageSource, nameof(imageSource));

            InitializeComponent();

            // Инициализация UI

            Text = GetLocalizedString("Title");

            // Replaces the tab titles set in InitializeComponent with localized strings.
            _tpOriginalSetupControl.Text = GetLocalizedString("OriginalSetupControl");
            _tpPresets.Text = GetLocalizedString("Presets");

            // Creates and stores the presets control in one step. It is the tab's only child and
            // fills it.
            _tpPresets.Controls.Add(_presetsSetupControl = new PresetsSetupControl<T>(imageSource) { Dock = DockStyle.Fill });

            // OriginalSetupControl — необходимый и достаточный способ для получения SetupControl, поэтому данный код
            // не помещается в блок try-catch
            if (imageSource.OriginalImageSource.Services.Invoke<IConfigurationUI>(svc =>
            {
                // The as cast leaves the field null when the returned control is not a
                // CommonSetupControl. The tab is filled only when Invoke returns true and a
                // control of that type was produced.
                _originalSourceSetupControl = svc.CreateSetupControl() as CommonSetupControl;
            }) && _originalSourceSetupControl != null)
            {
                _originalSourceSetupControl.Dock = DockStyle.Fill;
                _tpOriginalSetupControl.Controls.Add(_originalSourceSetupControl);
            }

            // Dispose removes both subscriptions again.
            _presetsSetupControl.Modified += OnModify;
            // This and every later forwarding call skip _originalSourceSetupControl when the
            // branch above left it null.
            if (_originalSourceSetupControl != null)
                _originalSourceSetupControl.Modified += OnModify;
        }

        /// <summary>
        /// Ignores the sender and event data, so a change in either child marks this whole control
        /// as modified.
        /// </summary>
        private void OnModify(object? sender, ValueModifiedEventArg e)
        {
            Modify();
        }

        /// <summary>
        /// Assigned in the constructor and never reassigned, so members read it without a null
        /// check.
        /// </summary>
        [AllowNull]
        PresetsSetupControl<T> _presetsSetupControl;

        /// <summary>
        /// Null when the wrapped source offers no usable setup control.
        /// </summary>
        [AllowNull]
        CommonSetupControl _originalSourceSetupControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();

                // Unhooks the handlers added in the constructor before the base disposes the
                // children.
                _presetsSetupControl.Modified -= OnModify;
                if (_originalSourceSetupControl != null)
                    _originalSourceSetupControl.Modified -= OnModify;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Производит действия после того как была вызвана перезарузка модели.
        /// </summary>
        protected override void InternalAfterSetup()
        {
            base.InternalAfterSetup();
            _presetsSetupControl.AfterSetup();
            _originalSourceSetupControl?.AfterSetup();
        }
        
        /// <summary>
        /// Применяет настройки.
        /// </summary>
        protected override bool InternalApply()
        {
            // The && operator short-circuits. If the presets control returns false, the original
            // control's Apply is not called and the result is false. A missing original control
            // counts as success, so with presets returning true and no original control, the
            // result is true.
            return _presetsSetupControl.Apply() && (_originalSourceSetupControl?.Apply() ?? true);
        }

        /// <summary>
        /// Производит действия перед вызова перезагрузки модели (до деактивации провайдера).
        /// </summary>
        protected override void InternalBeforeSetup()
        {
            base.InternalBeforeSetup();
            _presetsSetupControl.BeforeSetup();
            _originalSourceSetupControl?.BeforeSetup();
        }

        /// <summary>
        /// Производит действия для сокрытия контрола.
        /// </summary>
        protected override void InternalControlHide()
        {
            base.InternalControlHide();
            _presetsSetupControl.ControlHide();
            _originalSourceSetupControl?.ControlHide();
        }

        /// <summary>
        /// Производит действия для показа контрола.
        /// </summary>
        protected override void InternalControlShow()
        {
            base.InternalControlShow();
            _presetsSetupControl.ControlShow();
            _originalSourceSetupControl?.ControlShow();
        }

        /// <summary>
        /// Устанавливает значения параметров по-умолчанию в контроле.
        /// </summary>
        protected override void InternalSetDefaults()
        {
            base.InternalSetDefaults();
            _presetsSetupControl.SetDefaults();
            _originalSourceSetupControl?.SetDefaults();
        }

        /// <summary>
        /// Выполняет перерисовку всех контролов.
        /// </summary>
        protected override void InternalUpdateControl()
        {
            base.InternalUpdateControl();
            _presetsSetupControl.UpdateControl();
            _originalSourceSetupControl?.UpdateControl();
        }

        /// <summary>
        /// Places two tabs in a docked TabControl. The original-source settings tab comes first at
        /// index 0, so it is selected when the control opens.
        /// </summary>
        private void InitializeComponent()
        {
            _tcSettings = new TabControl();
            _tpOriginalSetupControl = new TabPage();
            _tpPresets = new TabPage();
            _tcSettings.SuspendLayout();
            SuspendLayout();
            // 
            // _tcSettings
            // 
            _tcSettings.Controls.Add(_tpOriginalSetupControl);
            _tcSettings.Controls.Add(_tpPresets);
            _tcSettings.Dock = DockStyle.Fill;
            _tcSettings.Location = new Point(0, 0);
            _tcSettings.Name = "_tcSettings";
            _tcSettings.SelectedIndex = 0;
            _tcSettings.Size = new Size(593, 455);
            _tcSettings.TabIndex = 0;
            // 
            // _tpOriginalSetupControl
            // 
            _tpOriginalSetupControl.Location = new Point(4, 22);
            _tpOriginalSetupControl.Name = "_tpOriginalSetupControl";
            _tpOriginalSetupControl.Padding = new Padding(3);
            _tpOriginalSetupControl.Size = new Size(585, 429);
            _tpOriginalSetupControl.TabIndex = 0;
            _tpOriginalSetupControl.Text = "//SetupControl//";
            _tpOriginalSetupControl.UseVisualStyleBackColor = true;
            // 
            // _tpPresets
            // 
            _tpPresets.Location = new Point(4, 22);
            _tpPresets.Name = "_tpPresets";
            _tpPresets.Padding = new Padding(3);
            _tpPresets.Size = new Size(572, 733);
            _tpPresets.TabIndex = 1;
            _tpPresets.Text = "//Presets//";
            _tpPresets.UseVisualStyleBackColor = true;
            // 
            // PresetVideoSourceSetupControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(_tcSettings);
            Name = "PresetVideoSourceSetupControl";
            Size = new Size(593, 455);
            _tcSettings.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
