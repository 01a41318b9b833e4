/*
 * Lets the user pick a capture device for a device video source and edit both the source's own
 * settings and the chosen device's settings. Two SettingsSetupControl editors sit in stacked
 * panels, the upper one for source settings and the lower one for device settings; while no device
 * is chosen, a device list is shown in their place. Activating a list item writes the device into
 * the source's restricted CaptureDevice setting, and that setting's ValueChanged handler reloads
 * the device panel and marks the control modified. The starting device and source state are
 * captured at construction and again after each Apply; when setup ends, unapplied changes are
 * rolled back and the source is driven back toward the captured state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video
{
    /// <summary>
    /// Представляет настройщик элементов видеоисточника, управляемых через объекты интерфейса <see cref="ICaptureDevice"/>.
    /// </summary>
    [Obsolete( "VideoSource and related types are deprecated. Use IImageSource instead." )]
    internal class DeviceSourceSetupControl : CommonSetupControl
    {
        #region Поля

        /// <summary>
        /// Shared logger, used only when RestoreState cannot reopen or restart the source.
        /// </summary>
        protected static readonly Diagnostics.Logs.ILog Log = Diagnostics.Logs.LogManager.GetLog( typeof ( DeviceSourceSetupControl ) );

        /// <summary>
        /// Scope keyed by this type's full name; string keys below are built as scope plus a short
        /// name.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope( typeof(DeviceSourceSetupControl).FullName );

        /// <summary>
        /// Baseline device and state, taken at construction and refreshed by InternalApply; Cancel
        /// writes the device back and RestoreState aims for the state.
        /// </summary>
        private ICaptureDevice _initial_card;
        private VideoSourceState _initial_state;
        private IDeviceVideoSourceProvider _provider;
        private readonly IDeviceVideoSource _source;
        /// <summary>
        /// The same object as _source.CaptureDevice: this control both listens to it and writes the
        /// chosen device into it.
        /// </summary>
        private readonly IRestrictedSetting<ICaptureDevice> _cardSelector;
        private readonly SettingsSetupControl _sourceSetupControl;
        private readonly SettingsSetupControl _settingsSetupControl;
        /// <summary>
        /// Designer client size, captured before the setting loads resize anything;
        /// LoadCardSettingList returns to it when the device list is shown again.
        /// </summary>
        private readonly Size _initialSize;
        /// <summary>
        /// Set after the first fill, so the device list is built only once per control.
        /// </summary>
        private bool _deviceListLoaded;

        /// <summary>
        /// Maps each device that has an icon to its index in _imgIcons; filled by LoadImageList and
        /// read by CardToListViewItem.
        /// </summary>
        private Dictionary<ICaptureDevice, Int32> _iconList;

        #endregion

        #region Компоненты

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox _groupNoCardSelected;
        private System.Windows.Forms.ListView _lstDevices;
        private System.Windows.Forms.ImageList _imgIcons;
        private System.Windows.Forms.Panel _pnlContainer2;
        private System.Windows.Forms.Panel _pnlContainer1;
        private ColumnHeader _devColumnName;
        private ColumnHeader _devColumnUsed;
        #endregion

        #region Конструктор

        /// <summary>
        /// Создает элемент, использование схемы фильтрации.
        /// </summary>
        /// <param name="provider">Поставщик видеоисточников.</param>
        /// <param name="source">Настраиваемый видеоисточник.</param>
        /// <param name="filter">Фильтр выбора видеокарт для категории видеокарты.</param>
        public
        DeviceSourceSetupControl( [CanBeNull] IDeviceVideoSourceProvider provider,
            IDeviceVideoSource source, ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( source, nameof(source) );
            Verify.Argument.IsNotNull( filter, nameof(filter) );

            _source = source;
            _provider = provider;
            InitializeComponent();

            Text = "%Title%";
            this.Localize( LocalizationScope );
            // Column headers are set explicitly after Localize, with English fallbacks used when
            // the scope has no string.
            _devColumnName.Text = Locale.Current.GetString( LocalizationScope + @"DeviceName", @"Name" );
            _devColumnUsed.Text = Locale.Current.GetString( LocalizationScope + @"IsInUse", @"Is in use" );
            _initialSize = ClientSize;

            // The designer places the group box at x=400, off to the right; moving it to the
            // origin makes it cover the two panels when it is shown.
            _groupNoCardSelected.Location = new System.Drawing.Point( 0, 0 );

            // Both editors start at the top of their panel, take its full width and anchor left
            // and right, so they stretch horizontally while their height follows their setting
            // list.
            _sourceSetupControl = new SettingsSetupControl( filter ) { BufferedMode = false };
            _sourceSetupControl.Location = new System.Drawing.Point( 0, 0 );
            _sourceSetupControl.Width = _pnlContainer1.Width;
            _sourceSetupControl.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                | AnchorStyles.Right ) );
            _sourceSetupControl.Parent = _pnlContainer1;
            
            _settingsSetupControl = new SettingsSetupControl( filter ) { BufferedMode = false };
            _settingsSetupControl.Location = new System.Drawing.Point( 0, 0 );
            _settingsSetupControl.Width = _pnlContainer2.Width;
            _settingsSetupControl.Anchor =  ( ( ( AnchorStyles.Top | AnchorStyles.Left )
					| AnchorStyles.Right ) );
            _settingsSetupControl.Parent = _pnlContainer2;

            // An edit in either editor marks this whole control modified.
            _sourceSetupControl.Modified += OnSettingsSetupControlModified;
            _settingsSetupControl.Modified += OnSettingsSetupControlModified;

            // CaptureDevice mirrors the selection on this side; OnCardSelected compares against it
            // to ignore notifications that do not change the device.
            this._initial_card = this.CaptureDevice = source.CaptureDevice.Value;
            this._initial_state = source.State;

            this._cardSelector = source.CaptureDevice;
            // Subscribed here and removed in InternalAfterSetup, before the rollback there can
            // write the setting.
            this._cardSelector.ValueChanged += OnCardSelected;

            // The icon map must exist before LoadCardSettingList builds list items that look up
            // icon indices.
            LoadImageList();

            // Source settings are laid out first because their height fixes where the device panel
            // starts before that panel is grown.
            LoadSourceSettingList();
            LoadCardSettingList();
        }

        /// <summary>
        /// Создает элемент, использует фильтр выбора по умолчанию (разрешить все).
        /// </summary>
        /// <param name="source">Настраиваемый видеоисточник.</param>
        public
        DeviceSourceSetupControl( IDeviceVideoSource source )
            : this( null, source, FilterAllowAll.Instance)
        {
        }

        /// <summary>
        /// Создает элемент.
        /// </summary>
        /// <param name="source">Настраиваемый видеоисточник.</param>
        /// <param name="filter">Фильтр выбора видеокарт для категории видеокарты.</param>
        public
        DeviceSourceSetupControl( IDeviceVideoSource source, ISettingFilter filter )
            : this( null, source, filter )
        {
        }

        #endregion

        #region Свойства

        /// <summary>
        /// The device this control currently treats as chosen; null means the device list is shown
        /// instead of the settings panels.
        /// </summary>
        public ICaptureDevice CaptureDevice { get; private set; }

        #endregion

        #region Методы

        private void LoadImageList()
        {
            _iconList = new Dictionary<ICaptureDevice, Int32>();
            _imgIcons.ColorDepth = ColorDepth.Depth32Bit;

            // Null devices and devices without an icon are skipped, so indices count only iconed
            // devices: for A (no icon), B and C, B gets 0 and C gets 1.
            foreach ( ICaptureDevice device in _source.CaptureDevice.ValidValues )
            {
                if ( null == device?.Icon )
                {
                    continue;
                }

                Int32 imageIndex = _imgIcons.Images.Count;
                _imgIcons.Images.Add(device.Icon);
                _iconList.Add( device, imageIndex );
            }

            // The list gets a small image list only when at least one icon was added.
            if ( _imgIcons.Images.Count != 0 )
            {
                _lstDevices.SmallImageList = _imgIcons;
            }
        }

        private ListViewItem CardToListViewItem( ICaptureDevice device )
        {
            ListViewItem result;

            // A null entry among the valid values becomes a localized "NewDevice" item with no
            // Tag; activating it writes null into the selector.
            if ( device == null )
            {
                result = new ListViewItem( Locale.Current.GetString( LocalizationScope + @"NewDevice" ) );
            }
            else
            {
                result = new ListViewItem( device.DisplayName ) { Tag = device };

                _iconList.TryGetValue( device, out Int32 index );

                result.ImageIndex = index;
                // Second column shows "+" when the device is used by a source and "-" otherwise.
                result.SubItems.Add( device.UsedBySource ? "+" : "-" );
            }

            return result;
        }
        /// <summary>
        /// Загружает список установок источника видеосигнала, при этом начальный лист панели
        /// изменяется так, чтобы получившаяся панель содержала все элементы.
        /// </summary>
        private void LoadSourceSettingList()
        {
            if ( _source != null )
            {
                // Redraw of the editor's window is switched off while its list is replaced;
                // reading Handle forces the window handle to exist first.
                VideoUtility.EnableWindowRedraw( _sourceSetupControl.Handle, false );
                _sourceSetupControl.SetSettingList( _source.Settings );

                // Panel 1 is resized to the editor's height after the new list: an editor of 120
                // in the designer's panel of 29 gives dy = 91 and a panel height of 120.
                Int32 dy = _sourceSetupControl.Height - _pnlContainer1.Height;
                _pnlContainer1.Height += dy;

                VideoUtility.EnableWindowRedraw( _sourceSetupControl.Handle, true );
                _sourceSetupControl.Refresh();

                // When panel 1 has height, panel 2 starts below it with both margins as a gap;
                // when it is empty, panel 2 starts directly at its bottom with no gap.
                if ( _pnlContainer1.Height != 0 )
                {
                    dy = _pnlContainer1.Bottom + _pnlContainer1.Margin.Bottom + _pnlContainer2.Margin.Top - _pnlContainer2.Top;
                }
                else
                {
                    dy = _pnlContainer1.Bottom - _pnlContainer2.Top;
                }

                // Shifting panel 2's top down by dy and cutting its height by the same dy keeps
                // its bottom edge fixed; for example, top 31 and height 288 with dy = 95 become
                // top 126 and height 193.
                _pnlContainer2.Top += dy;
                _pnlContainer2.Height -= dy;
            }
        }

        /// <summary>
        /// Загружает список установок карты видеозахвата, при этом начальный лист панели
        /// изменяется так, чтобы получившаяся панель содержала все элементы.
        /// </summary>
        private void LoadCardSettingList()
        {
            // A device is chosen: the list is hidden and both settings panels are shown.
            if ( CaptureDevice != null )
            {
                _pnlContainer1.Visible = true;
                _pnlContainer2.Visible = true;

                VideoUtility.EnableWindowRedraw( _settingsSetupControl.Handle, false );

                _groupNoCardSelected.Visible = false;

                _settingsSetupControl.SetSettingList( _source.DeviceSettings );

                // Panel 2 and the control itself grow by the same dy, so the device editor fits
                // and the control's height follows it.
                Int32 dy = _settingsSetupControl.Height - _pnlContainer2.Height;
                _pnlContainer2.Height += dy;
                Height += dy;

                VideoUtility.EnableWindowRedraw( _settingsSetupControl.Handle, true );
                _settingsSetupControl.Refresh();
            }
            else
            {
                // The list is filled and the size is reset only the first time; later returns to
                // this branch just show it again.
                if ( !_deviceListLoaded )
                {
                    _lstDevices.BeginUpdate();
                    _lstDevices.Items.Clear();

                    ICollection deviceList = _source.CaptureDevice.ValidValues;
                    _lstDevices.Enabled = true;

                    foreach ( ICaptureDevice device in deviceList )
                    {
                        _lstDevices.Items.Add( CardToListViewItem( device ) );
                    }

                    _lstDevices.EndUpdate();

                    // The control returns to its designer size, and panel 2 shrinks by the height
                    // removed, so the next growth in the device branch starts from consistent
                    // sizes.
                    Int32 currentHeight = Height;
                    ClientSize = _initialSize;
                    Int32 dy = currentHeight - Height;

                    _pnlContainer2.Height -= dy;

                    _deviceListLoaded = true;
                }

                _groupNoCardSelected.Visible = true;
                _pnlContainer1.Visible = false;
                _pnlContainer2.Visible = false;

                // Focus goes to the list so a device can be picked with the keyboard right away.
                _lstDevices.Focus();
            }
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Any editor change only flags this control as modified; nothing is applied until
        /// InternalApply.
        /// </summary>
        private void OnSettingsSetupControlModified( object sender, ValueModifiedEventArg e )
        {
            this.Modify();
        }

        private void OnSettingValueChanged( object sender, EventArgs e )
        {
            this.Modify();
        }

        /// <summary>
        /// Runs for every change of the selector, whether it comes from the device list or from
        /// Cancel writing the baseline back.
        /// </summary>
        private void OnCardSelected( object sender, ValueChangedEventArgs<ICaptureDevice> e )
        {
            if ( CaptureDevice != e.NewValue )
            {
                if ( _source != null )
                {
                    // Pending edits in the device editor belong to the old device, so they are
                    // discarded before its list is replaced.
                    _settingsSetupControl.Cancel();
                    this.CaptureDevice = e.NewValue;
                    LoadCardSettingList();

                    // Only a move from no device to a device brings the source back toward its
                    // baseline state.
                    if ( e.OldValue == null )
                    {
                        RestoreState();
                    }

                    this.Modify();
                }
            }
        }

		#endregion

		#region Внутренние методы

		/// <summary>
		/// Discards device edits, then source edits, then writes the baseline device back into the
		/// selector.
		/// </summary>
		private void Cancel()
        {
            _settingsSetupControl.Cancel();

            if ( _source != null )
            {
                _sourceSetupControl.Cancel();
                _cardSelector.Value = _initial_card;
            }
        }

        private void RestoreState()
        {
            // Acts only when the source sits below its baseline state in the enum's ordering and a
            // device is selected.
            if ( _source.State < _initial_state && _cardSelector.Value != null)
            {
                // Failures are logged instead of thrown, so setup continues; Start is tried only
                // if Open actually left the source in the Open state.
                if ( _initial_state >= VideoSourceState.Open )
                {
                    try
                    {
                        _source.Open();
                    }
                    catch ( Exception ex )
                    {
                        Log.Error( string.Format( CultureInfo.InvariantCulture, @"{0}.Open() failed, unable to restore source state.", _source.GetType().Name ), ex );
                    }
                }

                if ( _source.State == VideoSourceState.Open && _initial_state == VideoSourceState.Running )
                {
                    try
                    {
                        _source.Start();
                    }
                    catch ( Exception ex )
                    {
                        Log.Error( string.Format( CultureInfo.InvariantCulture, @"{0}.Start() failed, unable to restore source state.", _source.GetType().Name ), ex );
                    }
                }
            }
        }

        protected override void InternalBeforeSetup()
        {
            // Forwards the setup start to the device editor only.
            _settingsSetupControl.BeforeSetup();
        }

        protected override void InternalAfterSetup()
        {
            // Unsubscribing first keeps the rollback below from reentering OnCardSelected and
            // reloading the panels.
            if ( _cardSelector != null )
            {
                _cardSelector.ValueChanged -= OnCardSelected;
            }

            // Unapplied changes are rolled back before the source is restored toward its baseline
            // state.
            if ( this.IsModify )
            {
                this.Cancel();
            }

            if ( _source != null )
            {
                RestoreState();
            }
        }

        /// <summary>
        /// Передает событие ControlShow элементу настройки установок устройства.
        /// </summary>
        protected override void InternalControlShow()
        {
            // Only the device editor is told about showing; the source editor gets no show or hide
            // calls here.
            _settingsSetupControl.ControlShow();
        }

        /// <summary>
        /// Передает событие ControlHide элементу настройки установок устройства.
        /// </summary>
        protected override void InternalControlHide()
        {
            _settingsSetupControl.ControlHide();
        }

        /// <summary>
        /// Применяет установки устройства и сохраняет выбранное устройство и состояние источника.
        /// </summary>
        protected override Boolean InternalApply()
        {
            // After the device settings are applied, the current device and source state become
            // the new baseline for Cancel and RestoreState.
            _settingsSetupControl.Apply();
            _initial_card = CaptureDevice;

            if ( _source != null )
            {
                _initial_state = _source.State;
            }

            // Always reports success; a failure in Apply would surface as an exception instead.
            return true;
        }

        public override bool SupportsSetDefaults => true;

        protected override void InternalSetDefaults()
        {
            // Defaults are reset for device settings only; source settings keep their values.
            _settingsSetupControl.SetDefaults();
        }

        #endregion

        #region Обработчики событий

        private void _lstDevices_ItemActivate( object sender, EventArgs e )
        {
            // With MultiSelect off, at most one item is selected; OneClick activation makes a
            // single click choose a device.
            ListViewItem item = ( _lstDevices.SelectedItems.Count != 0 ) ? _lstDevices.SelectedItems[ 0 ] : null;

            if ( item == null )
                return;

            // The Tag is null for the "NewDevice" item, so null is written into the selector.
            ICaptureDevice device = (ICaptureDevice)item.Tag;

            _cardSelector.Value = device;
        }

        #endregion

        #region Автоматически сгенерированный код

        protected override void Dispose( Boolean disposing )
        {
            // Disposes the designer container, which owns the image list.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout: texts in percent signs are localization keys, and the device group box
        /// starts hidden and off to the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label1;
            this._devColumnName = new ColumnHeader();
            this._devColumnUsed = new ColumnHeader();
            this._groupNoCardSelected = new System.Windows.Forms.GroupBox();
            this._lstDevices = new System.Windows.Forms.ListView();
            this._imgIcons = new System.Windows.Forms.ImageList(this.components);
            this._pnlContainer2 = new System.Windows.Forms.Panel();
            this._pnlContainer1 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            this._groupNoCardSelected.SuspendLayout();
            this.SuspendLayout();
            // 
            // _devColumnName
            // 
            this._devColumnName.Text = @"%DeviceName%";
            this._devColumnName.Width = 239;
            // 
            // _devColumnUsed
            // 
            this._devColumnUsed.Text = @"%IsInUse%";
            this._devColumnUsed.Width = 93;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 16);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(105, 13);
            label1.TabIndex = 0;
            label1.Text = @"%AvailableDevices%";
            // 
            // _groupNoCardSelected
            // 
            this._groupNoCardSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._groupNoCardSelected.Controls.Add(this._lstDevices);
            this._groupNoCardSelected.Controls.Add(label1);
            this._groupNoCardSelected.Location = new System.Drawing.Point(400, 0);
            this._groupNoCardSelected.Name = "_groupNoCardSelected";
            this._groupNoCardSelected.Size = new System.Drawing.Size(373, 319);
            this._groupNoCardSelected.TabIndex = 1;
            this._groupNoCardSelected.TabStop = false;
            this._groupNoCardSelected.Text = @"%DeviceIsNotSelected%";
            this._groupNoCardSelected.Visible = false;
            // 
            // _lstDevices
            // 
            this._lstDevices.Activation = ItemActivation.OneClick;
            this._lstDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lstDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._devColumnName,
            this._devColumnUsed});
            this._lstDevices.FullRowSelect = true;
            this._lstDevices.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._lstDevices.HideSelection = false;
            this._lstDevices.Location = new System.Drawing.Point(6, 32);
            this._lstDevices.MultiSelect = false;
            this._lstDevices.Name = "_lstDevices";
            this._lstDevices.Size = new System.Drawing.Size(361, 281);
            this._lstDevices.TabIndex = 1;
            this._lstDevices.UseCompatibleStateImageBehavior = false;
            this._lstDevices.View = System.Windows.Forms.View.Details;
            this._lstDevices.ItemActivate += this._lstDevices_ItemActivate;
            // 
            // _imgIcons
            // 
            this._imgIcons.ColorDepth = ColorDepth.Depth32Bit;
            this._imgIcons.ImageSize = new System.Drawing.Size(16, 16);
            this._imgIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _pnlContainer2
            // 
            this._pnlContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlContainer2.Location = new System.Drawing.Point(0, 31);
            this._pnlContainer2.Name = "_pnlContainer2";
            this._pnlContainer2.Size = new System.Drawing.Size(373, 288);
            this._pnlContainer2.TabIndex = 3;
            // 
            // _pnlContainer1
            // 
            this._pnlContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlContainer1.Location = new System.Drawing.Point(0, 0);
            this._pnlContainer1.Name = "_pnlContainer1";
            this._pnlContainer1.Size = new System.Drawing.Size(373, 29);
            this._pnlContainer1.TabIndex = 4;
            // 
            // DeviceSourceSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._groupNoCardSelected);
            this.Controls.Add(this._pnlContainer2);
            this.Controls.Add(this._pnlContainer1);
            this.Name = "DeviceSourceSetupControl";
            this.Size = new System.Drawing.Size(373, 319);
            this._groupNoCardSelected.ResumeLayout(false);
            this._groupNoCardSelected.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
