/*
 * Shows one video channel in a top-most tool window that is filled by a FrameImage and can be
 * dragged by that image. The FrameImage is built in the constructor. The display controller that
 * binds it to the channel is built only in the form's Load event and is disposed when the form
 * closes. LoadConfiguration and SaveConfiguration keep the window bounds and display options under
 * a storage node named after the channel Id. Both use the display controller, so the form must be
 * loaded before either is called. SetWindowLocked freezes the size and turns off dragging.
 */
namespace Recar2.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Dalledor;
    using Dalledor.Imaging;
    using Dalledor.Storage;

    using Recar2.Core;
    using Recar2.Core.UI;

    sealed partial class VideoChannelForm : Form
    {
        readonly FrameImage _image;
        readonly IVideoChannel _videoChannel;

        /// <summary>
        /// Cursor position within the image at the moment of the left-button press; it is the
        /// anchor for dragging.
        /// </summary>
        int _mdX;
        int _mdY;
        bool _windowLocked;
        bool _mouseButtonPressed;

        FrameImageVideoDisplayController _displayController;
        readonly FrameImageVideoDisplayControllerConfiguration _displayControllerConfguration;
        readonly KernelUIConfiguration _kernelUIConfiguration;

        public VideoChannelForm(IVideoChannel videoChannel)
        {
            Verify.Argument.IsNotNull(videoChannel, "videoChannel");

            _videoChannel = videoChannel;

            this.InitializeComponent();

            _kernelUIConfiguration = new KernelUIConfiguration();
            _displayControllerConfguration = new FrameImageVideoDisplayControllerConfiguration();

            // The image takes the current client size and is anchored on all sides, so it follows
            // later resizes of the form.
            _image = new FrameImage
            {
                FastDraw = false,
                SizeMode = ImageSizeMode.AutoSize,
                DoubleBuffer = true,
                Size = this.ClientSize,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Parent = this,
                Renderer = Dalledor.Imaging.ImageRenderer.Auto
            };

            _image.MouseDown += this._image_MouseDown;
            _image.MouseUp += this._image_MouseUp;
            _image.MouseMove += this._image_MouseMove;
        }

        /// <summary>
        /// Locking pins MinimumSize and MaximumSize to the current size so the window cannot be
        /// resized; Size.Empty removes both limits. The drag handlers also check this flag.
        /// </summary>
        public void SetWindowLocked(bool value)
        {
            _windowLocked = value;
            if (value)
            {
                this.MinimumSize = this.Size;
                this.MaximumSize = this.Size;
            }
            else
            {
                this.MinimumSize = Size.Empty;
                this.MaximumSize = Size.Empty;
            }
        }

        /// <summary>
        /// Does nothing when the channel has no stored node. Missing position attributes fall back
        /// to a cascade: channel Id 3 gets (60, 60) and 384×288. Display options are loaded and
        /// applied even when Position is absent.
        /// </summary>
        public void LoadConfiguration(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, "reader");

            var storage = reader.TryGetChildStorage(String.Format("VideoChannelForm{0}", _videoChannel.Id));
            if (storage != null)
            {
                var bounds = storage.TryGetChildStorage("Position");
                if (bounds != null)
                {
                    var x = bounds.TryReadAttribute("X", 20 * _videoChannel.Id);
                    var y = bounds.TryReadAttribute("Y", 20 * _videoChannel.Id);
                    var width = bounds.TryReadAttribute("Width", 384);
                    var height = bounds.TryReadAttribute("Height", 288);

                    this.SetBounds(x, y, width, height, BoundsSpecified.All);
                }

                _displayControllerConfguration.Load(storage);
                // Needs _displayController, which exists only after the form's Load event; before
                // that, the argument check in ApplyTo rejects the null.
                _displayControllerConfguration.ApplyTo(_displayController);
            }
        }

        /// <summary>
        /// Writes the layout that LoadConfiguration reads: a per-channel node with a Position
        /// child, followed by the display options stored directly in that node.
        /// </summary>
        public void SaveConfiguration(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, "writer");

            var node = writer.BeginChildObject(String.Format("VideoChannelForm{0}", _videoChannel.Id));
            var bounds = node.BeginChildObject("Position");
            bounds.WriteAttribute("X", this.Location.X);
            bounds.WriteAttribute("Y", this.Location.Y);
            bounds.WriteAttribute("Width", this.Width);
            bounds.WriteAttribute("Height", this.Height);
            node.EndChildObject(bounds);
            
            // Refreshes the stored options from the live controller first, so the saved state
            // includes changes made on the controller since loading.
            _displayControllerConfguration.FetchFrom(_displayController);
            _displayControllerConfguration.Save(node);

            writer.EndChildObject(node);
        }

        /// <summary>
        /// The controller is created here rather than in the constructor, so it exists only once
        /// the form has been loaded.
        /// </summary>
        void VideoChannelForm_Load(object sender, EventArgs args)
        {
            _displayController = new FrameImageVideoDisplayController(_image, _kernelUIConfiguration)
            {
                VideoChannel = _videoChannel,
                ShowContextMenu = true
            };
        }

        void VideoChannelForm_FormClosed(object sender, FormClosedEventArgs args)
        {
            _displayController.Dispose();
        }

        void _image_MouseDown(object sender, MouseEventArgs args)
        {
            if (!_windowLocked && args.Button == MouseButtons.Left)
            {
                _mdX = args.X;
                _mdY = args.Y;
                _mouseButtonPressed = true;
            }
        }

        void _image_MouseUp(object sender, MouseEventArgs args)
        {
            if (!_windowLocked && args.Button == MouseButtons.Left)
                _mouseButtonPressed = false;
        }

        /// <summary>
        /// Moves the form by the cursor's offset from the press point. Because the image moves with
        /// the form, the press point stays the reference: pressing at (10, 10) and moving to (15,
        /// 12) shifts the form 5 right and 2 down.
        /// </summary>
        void _image_MouseMove(object sender, MouseEventArgs args)
        {
            if (!_windowLocked && _mouseButtonPressed && args.Button == MouseButtons.Left)
            {
                this.Left += args.X - _mdX;
                this.Top += args.Y - _mdY;
            }
        }
    }
}
