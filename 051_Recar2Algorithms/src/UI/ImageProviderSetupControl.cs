/*
 * Provides a toolbar for a live preview image source: pause it into buffer mode, scrub the
 * buffered frames with a track bar, configure the frame buffer and save the current image matrix.
 * Source events drive the controls: mode changes enable or disable scrubbing and saving, and
 * position changes move the track bar. User actions go the other way, writing Mode and
 * BufferPosition back to the source. Handlers are attached in the constructor and detached in
 * Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;

using Recar2.UI;


namespace Recar2.Algorithms.UI;


internal class ImageProviderSetupControl : CommonSetupControl
{
    private static readonly ILog Log = LogManager.GetLog(typeof (ImageProviderSetupControl));

    /// <summary>
    /// InitializeComponent must run before the subscriptions and icon setup, because it creates the
    /// buttons, track bar and tool tip those lines use.
    /// </summary>
    public ImageProviderSetupControl(ImageProviderAsPreviewImageSource imageSource, ConvenientAlgorithmSetupContext context)
    {
        Argument.IsNotNull(imageSource, "imageSource");
        Argument.IsNotNull(context, "context");

        ImageSource = imageSource;
        Context = context;

        InitializeComponent();

        ImageSource.BufferPositionChanged += OnImageSourceBufferPositionChanged;
        ImageSource.ModeChanged += OnImageSourceModeChanged;

        // Replaces the designer's placeholder captions so each 32 by 32 button shows only its
        // icon.
        _btnSetupBuffer.Text = null;
        _btnSetupBuffer.Image = StandardIcons.Settings16x16;

        _btnPauseVideo.Text = null;
        _btnPauseVideo.Image = StandardIcons.Pause16x16;

        _btnSave.Text = null;
        _btnSave.Image = StandardIcons.Save16x16;

        _toolTip.SetLocalizedToolTip(_btnPauseVideo, LocalizationScope + "PauseVideoTip");
        _toolTip.SetLocalizedToolTip(_trkVideoBuffer, LocalizationScope + "VideoBufferTip");
        _toolTip.SetLocalizedToolTip(_btnSetupBuffer, LocalizationScope + "SetupBufferTip");
        _toolTip.SetLocalizedToolTip(_btnSave, LocalizationScope + "SaveTip");
    }


    static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Algorithms.ImageProviderSetupControl");


    private ImageProviderAsPreviewImageSource ImageSource { get; }

    private ConvenientAlgorithmSetupContext Context { get; }


    /// <summary>
    /// Live mode disables scrubbing and saving and shows Pause. Buffer mode enables saving, shows
    /// Start, and enables the track bar only when frames exist, with Maximum at the last index; for
    /// example, 25 frames give a range of 0 to 24.
    /// </summary>
    private void OnImageSourceModeChanged(object? sender, EventArgs e)
    {
        var mode = ImageSource.Mode;

        switch( mode)
            {
            case ImageProviderMode.Live:
                _trkVideoBuffer.Enabled = false;
                _btnSave.Enabled = false;
                _btnPauseVideo.Image = StandardIcons.Pause16x16;
                break;
            
            case ImageProviderMode.Buffer:
                if( ImageSource.BufferedFramesCount > 0)
                    {
                    _trkVideoBuffer.Maximum = ImageSource.BufferedFramesCount - 1;
                    _trkVideoBuffer.Enabled = true;
                    }
                else
                    _trkVideoBuffer.Enabled = false;

                _btnSave.Enabled = true;
                _btnPauseVideo.Image = StandardIcons.Start16x16;
                break;
            }
    }

    /// <summary>
    /// Maximum is set before Value because TrackBar throws when Value lies outside its range; with
    /// 10 frames and position 7, Maximum becomes 9 and then Value becomes 7.
    /// </summary>
    private void OnImageSourceBufferPositionChanged(object? sender, EventArgs e)
    {
        _trkVideoBuffer.Maximum = ImageSource.BufferedFramesCount - 1;
        _trkVideoBuffer.Value = ImageSource.BufferPosition;
    }


    /// <summary>
    /// Detaches from the source so its events no longer reach this control or keep it alive after
    /// disposal.
    /// </summary>
    private void DisposeImpl()
    {
        ImageSource.BufferPositionChanged -= OnImageSourceBufferPositionChanged;
        ImageSource.ModeChanged -= OnImageSourceModeChanged;
    }

    /// <summary>
    /// The chosen index reaches the source only when the source is buffered and holds at least one
    /// frame; otherwise dragging changes nothing on the source.
    /// </summary>
    private void _trkVideoBuffer_Scroll(object? sender, EventArgs args)
    {
        if( ImageSource.Mode != ImageProviderMode.Buffer)
            return;

        if( ImageSource.BufferedFramesCount <= 0)
            return;

        ImageSource.BufferPosition = _trkVideoBuffer.Value;
    }

    /// <summary>
    /// This only flips the source's mode; the icons and track bar are updated in
    /// OnImageSourceModeChanged when the source reports the change.
    /// </summary>
    private void _btnPauseVideo_Click(object? sender, EventArgs args)
    {
        var mode = ImageSource.Mode;

        switch( mode)
            {
            case ImageProviderMode.Live:
                ImageSource.Mode = ImageProviderMode.Buffer;
                break;
            
            case ImageProviderMode.Buffer:
                ImageSource.Mode = ImageProviderMode.Live;
                break;
            }
    }

    /// <summary>
    /// On OK the source resizes its buffer and Modify is called; Cancel leaves both untouched.
    /// </summary>
    private void _btnSetupBuffer_Click(object? sender, EventArgs args)
    {
        using var frameBufferSetupForm = new FrameBufferSetupForm(ImageSource.Context.UIConfiguration);

        if( frameBufferSetupForm.ShowDialog(this) == DialogResult.OK)
            {
            ImageSource.UpdateBufferSize();
            Modify();
            }
    }

    /// <summary>
    /// Does nothing unless there is a non-empty matrix. Non-critical save failures are logged
    /// rather than shown to the user, while critical exceptions propagate.
    /// </summary>
    private void _btnSave_Click(object? sender, EventArgs args)
    {
        var imageMatrix = ImageSource.ImageMatrix;

        if( imageMatrix == null || imageMatrix.IsEmpty)
            return;

        using var saveFileDialog = new SaveFileDialog
                                   {
                                   AddExtension = true,
                                   DefaultExt = "bmp",
                                   Filter = this.Context.ImageMatrixSerializer.SaveFileDialogFilter
                                   };

        if( saveFileDialog.ShowDialog() != DialogResult.OK)
            return;

        var fileName = saveFileDialog.FileName;

        try
            {
            this.Context.ImageMatrixSerializer.SaveToFile( imageMatrix, fileName);
            }
        catch( Exception x) when( !x.IsCritical())
            {
            Log.Error( "Save file error.", x);
            }
    }


    #region Component Designer generated code

        protected override void Dispose( bool disposing)
            {
            if( disposing)
                {
                DisposeImpl();

                if( components != null)
                    components.Dispose();
                }

            base.Dispose( disposing);
            }

        /// <summary>
        /// The track bar and save button start disabled until buffer mode is entered.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btnSave = new System.Windows.Forms.Button();
            this._btnSetupBuffer = new System.Windows.Forms.Button();
            this._trkVideoBuffer = new System.Windows.Forms.TrackBar();
            this._btnPauseVideo = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)this._trkVideoBuffer).BeginInit();
            this.SuspendLayout();
            // 
            // _btnSave
            // 
            this._btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSave.Enabled = false;
            this._btnSave.Location = new System.Drawing.Point(761, 4);
            this._btnSave.Name = "_btnSave";
            this._btnSave.Size = new System.Drawing.Size(32, 32);
            this._btnSave.TabIndex = 10;
            this._btnSave.Text = "SV";
            this._btnSave.UseVisualStyleBackColor = true;
            this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
            // 
            // _btnSetupBuffer
            // 
            this._btnSetupBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSetupBuffer.Location = new System.Drawing.Point(726, 4);
            this._btnSetupBuffer.Name = "_btnSetupBuffer";
            this._btnSetupBuffer.Size = new System.Drawing.Size(32, 32);
            this._btnSetupBuffer.TabIndex = 9;
            this._btnSetupBuffer.Text = "ST";
            this._btnSetupBuffer.UseVisualStyleBackColor = true;
            this._btnSetupBuffer.Click += new System.EventHandler(this._btnSetupBuffer_Click);
            // 
            // _trkVideoBuffer
            // 
            this._trkVideoBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._trkVideoBuffer.Enabled = false;
            this._trkVideoBuffer.Location = new System.Drawing.Point(0, 9);
            this._trkVideoBuffer.Name = "_trkVideoBuffer";
            this._trkVideoBuffer.Size = new System.Drawing.Size(682, 45);
            this._trkVideoBuffer.TabIndex = 8;
            this._trkVideoBuffer.Scroll += new System.EventHandler(this._trkVideoBuffer_Scroll);
            // 
            // _btnPauseVideo
            // 
            this._btnPauseVideo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnPauseVideo.Location = new System.Drawing.Point(688, 4);
            this._btnPauseVideo.Name = "_btnPauseVideo";
            this._btnPauseVideo.Size = new System.Drawing.Size(32, 32);
            this._btnPauseVideo.TabIndex = 7;
            this._btnPauseVideo.Text = "PS";
            this._btnPauseVideo.UseVisualStyleBackColor = true;
            this._btnPauseVideo.Click += new System.EventHandler(this._btnPauseVideo_Click);
            // 
            // ImageProviderSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._btnSave);
            this.Controls.Add(this._btnSetupBuffer);
            this.Controls.Add(this._trkVideoBuffer);
            this.Controls.Add(this._btnPauseVideo);
            this.Name = "ImageProviderSetupControl";
            this.Size = new System.Drawing.Size(792, 35);
            ((System.ComponentModel.ISupportInitialize)this._trkVideoBuffer).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer? components = null;
        private Button _btnSave;
        private Button _btnSetupBuffer;
        private TrackBar _trkVideoBuffer;
        private Button _btnPauseVideo;
        private ToolTip _toolTip;

    #endregion
}
