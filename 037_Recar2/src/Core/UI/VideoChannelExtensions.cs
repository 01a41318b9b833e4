/*
 * Extension methods on IVideoChannel that open a channel's video and log windows and run its setup
 * dialogs. Open windows are kept in two static lists through FormTracker, which drops an entry
 * when its form closes and closes the form when the channel's kernel starts disposing. Most setup
 * methods check their arguments first. They return DialogResult.None or a SetupResult of (None,
 * false) when the channel lacks the piece being set up. Otherwise they build a setup control or
 * form and show it modally, owned by the given window when there is one. Several methods cast the
 * interface to the concrete VideoChannel, so another implementation throws InvalidCastException
 * there. The CreateDefault methods build the context objects that callers pass to
 * SetupTransformation and SetupCaptureAreaAndPlateSize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using IPreviewImageSource = Dalledor.IPL.IPreviewImageSource;
using Recar2.Controls;
using Recar2.Core.Forms;
using Recar2.Core.UI.Controls;
using Recar2.UI;

namespace Recar2.Core.UI
{
    public static class VideoChannelExtensions
    {
        /// <summary>
        /// Video windows currently open; ShowVideoWindow never searches this list, so one channel
        /// can have several video windows at once.
        /// </summary>
        private static readonly List<FormTracker> _videoForms = new List<FormTracker>();
        /// <summary>
        /// Log windows currently open; ShowLogWindow searches this list first, so each channel has
        /// at most one log window.
        /// </summary>
        private static readonly List<FormTracker> _logForms = new List<FormTracker>();

        /// <summary>
        /// Every call creates and shows a new modeless MultiVideoForm for the channel's kernel and
        /// Id and returns it without waiting for it to close.
        /// </summary>
        public static Form ShowVideoWindow(this IVideoChannel videoChannel, KernelUIConfiguration configuration)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsFalse(videoChannel.IsDisposed, nameof(videoChannel), "Associated video channel is disposed.");

            var form = new MultiVideoForm(((VideoChannel)videoChannel).Kernel, configuration, videoChannel.Id);
            // The tracker subscribes to FormClosed and kernel Disposing in its constructor, so the
            // list entry goes away by itself when the window closes.
            var tracker = new FormTracker(_videoForms, (VideoChannel)videoChannel, form);
            _videoForms.Add(tracker);
            form.Show();
            return form;
        }

        public static Form ShowLogWindow(this IVideoChannel videoChannel)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsFalse(videoChannel.IsDisposed, "Associated kernel is disposed.");

            // Compares by reference against the stored VideoChannel; a match brings the existing
            // window to the front and returns it instead of opening a second one.
            var tracker = _logForms.FirstOrDefault(t => t.VideoChannel == videoChannel);

            if (tracker != null)
            {
                tracker.Form.Activate();
                return tracker.Form;
            }

            var form = new VideoChannelLogForm(videoChannel.Id);
            tracker = new FormTracker(_logForms, (VideoChannel)videoChannel, form);
            _logForms.Add(tracker);
            form.Show();
            return form;
        }

        /// <summary>
        /// Returns None when the channel has no image source; otherwise the result is whatever the
        /// source's own setup dialog returns, and owner may stay null.
        /// </summary>
        public static DialogResult SetupVideoSource(this IVideoChannel videoChannel, IWin32Window owner = null)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

            var source = videoChannel.ImageSource;

            if (source is null)
                return DialogResult.None;

            return source.ShowSetupDialog(owner);
        }

        /// <summary>
        /// The context's only preview source is the live video stream. The allocator reference
        /// comes from the kernel only for the concrete VideoChannel and is null for any other
        /// implementation.
        /// </summary>
        public static ImageTransformSetupContext CreateDefaultImageTransformSetupContext(this IVideoChannel videoChannel)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

            var previewSource = new VideoStreamAsPreviewImageSource(videoChannel.VideoStreams.Live);

            return new ImageTransformSetupContext
            {
                ImageDataAllocatorReference = videoChannel is VideoChannel c ? c.Kernel.ImageDataAllocatorReference : null,
                PreviewImageSources = new[] { previewSource }
            };
        }

        /// <summary>
        /// Returns (None, false) when there is no image source. Otherwise it shows a modal form
        /// that edits the channel's ImageTransformParametersSource. The second value comes from the
        /// form's ParametersWereUpdated rather than from the dialog result.
        /// </summary>
        public static SetupResult SetupTransformation(this IVideoChannel videoChannel, ImageTransformSetupContext context, IWin32Window owner = null)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsNotNull(context, nameof(context));
            Verify.Argument.IsFalse(videoChannel.IsDisposed, nameof(videoChannel), "Associated video channel is disposed.");

            if (videoChannel.ImageSource is null)
                return new SetupResult(DialogResult.None, false);

            // The form is disposed when the method returns, which is after ParametersWereUpdated
            // has been read.
            using var form = new ImageTransformSetupForm(context, videoChannel.ImageTransformParametersSource);

            var dr = owner != null ? form.ShowDialog(owner) : form.ShowDialog();
            return new SetupResult(dr, form.ParametersWereUpdated);
        }

        /// <summary>
        /// Needs a concrete VideoChannel with a process unit. The context takes the
        /// convenient-algorithm and plate-recognition settings from the unit's composite
        /// configuration and the advanced flag from the kernel. Preview images come from the
        /// transformed stream and from image matrices allocated through the kernel's allocator.
        /// </summary>
        public static ConvenientAlgorithmSetupContext CreateDefaultCaptureAreaAndPlateSizeSetupContext(this IVideoChannel videoChannel, [NotNull] ConvenientSetupUIConfiguration configuration)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsNotNull(configuration, nameof(configuration));

            var channel = (VideoChannel)videoChannel;

            // A channel without a process unit is rejected as an argument error on videoChannel,
            // not as a (None, false) result.
            Verify.Argument.IsNotNull(channel.ProcessUnit, nameof(videoChannel));

            // ExternalProcessing and VideoChannelResolutionInfo wrap the live channel, so the
            // setup UI reads and changes its current state rather than a snapshot.
            var context = new ConvenientAlgorithmSetupContext(channel.ChannelName)
            {
                Configuration = channel.ProcessUnit?.Configuration.CompositeConfiguration.ConvenientAlgorithmConfiguration,
                RecogConfiguration = channel.ProcessUnit?.Configuration.CompositeConfiguration.PlateRecognitionPhaseConfiguration,
                UIConfiguration = configuration,
                IsAdvanced = channel.Kernel.AdvancedMode,
                PhasesFactory = (PPAPhasesFactory)channel.ProcessUnit.PhasesFactory,
                ExternalProcessing = new ExternalProcessing(channel),
                VideoResolutionInfo = new VideoChannelResolutionInfo(channel),
                ImageSourceFactories = new IPreviewImageSourceFactory[]
                {
                    new ImageStreamAsPreviewImageSourceFactory(videoChannel.VideoStreams.Transformed),
                    new ImageMatrixAsPreviewImageSourceFactory(channel.Kernel.ImageDataAllocator, null)
                }
            };

            return context;
        }

        /// <summary>
        /// Runs in two phases. Creating the control is guarded: a non-critical exception is logged
        /// and leaves control null. Showing the dialog comes second. The updated flag is true for
        /// any result but Cancel, e.g. OK gives (OK, true) and Cancel gives (Cancel, false).
        /// </summary>
        public static SetupResult CreateAreaSpeedMeasure([NotNull] this IVideoChannel videoChannel, IWin32Window owner = null)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

            if (videoChannel.ImageSource is null)
                return new SetupResult(DialogResult.None, false);

            var images = videoChannel.ImageSource.Images;
            ISetupControl control = null;
            try
            {
                // A missing process unit or composite configuration makes the whole chain null and
                // leads to the early (None, false) return.
                var processUnitConfiguration = ((VideoChannel)videoChannel).ProcessUnit?.Configuration.CompositeConfiguration?.SpeedControlConfiguration;
                if (processUnitConfiguration is null)
                {
                    return new SetupResult(DialogResult.None, false);
                }

                // The control edits the speed-control configuration in place and works over the
                // image source's image collection.
                control = new Recar2.AlgProcessor.UI.SpeedMeasureSetupControl(images, processUnitConfiguration);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                videoChannel.Log.Error("SpeedMeasureSetupControl create failed.", e);
            }

            // Null here means creation threw and the error was already logged.
            if (control is null)
            {
                return new SetupResult(DialogResult.None, false);
            }

            // The using scope disposes the form at the end of the try block. The finally then
            // disposes the control even if ShowDialog throws. The cast requires the setup control
            // to be a WinForms Control.
            try
            {
                using var form = new AlgorithmsSetupForm(control);
                var dr = owner != null ? form.ShowDialog(owner) : form.ShowDialog();

                return new SetupResult(dr, dr != DialogResult.Cancel);
            }
            finally
            {
                ((Control)control).Dispose();
            }
        }

        /// <summary>
        /// Same pattern as CreateAreaSpeedMeasure. It returns (None, false) when the process unit
        /// or its ConvenientAlgorithm is missing, and when creating the control fails.
        /// </summary>
        public static SetupResult SetupCaptureAreaAndPlateSize([NotNull] this IVideoChannel videoChannel, [NotNull] ConvenientAlgorithmSetupContext context, IWin32Window owner = null)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsNotNull(context, nameof(context));

            ISetupControl control = null;
            try
            {
                if (((VideoChannel)videoChannel).ProcessUnit?.ConvenientAlgorithm is null)
                    return new SetupResult(DialogResult.None, false);

                control = new ConvenientAlgorithmSetupControl(context);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                videoChannel.Log.Error("ConvenientAlgorithmSetupControl create failed.", e);
            }

            if (control is null)
                return new SetupResult(DialogResult.None, false);

            try
            {
                using var form = new AlgorithmsSetupForm(control);
                var dr = owner != null ? form.ShowDialog(owner) : form.ShowDialog();
                return new SetupResult(dr, dr != DialogResult.Cancel);
            }
            finally
            {
                ((Control)control).Dispose();
            }
        }

        /// <summary>
        /// Returns None without showing anything when the channel intent yields no pages. Otherwise
        /// the title is the localized "ProcessParameters" text followed by the channel name.
        /// </summary>
        public static DialogResult ShowAlgsSetupForm(this IVideoChannel videoChannel, IWin32Window owner = null)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

            // ToArray runs the lazy iterator once, so each page is built only once and Any and the
            // form see the same instances.
            var setupControls = GetAlgSetupControls((VideoChannel)videoChannel).ToArray();

            if (!setupControls.Any())
                return DialogResult.None;

            using var form = new SetupForm(setupControls) {HelpButton = false};
            form.Font = SystemFonts.MessageBoxFont;
            form.Text = Locale.Current.GetString(LocalizationScope + "ProcessParameters") + " " + videoChannel.ChannelName;
            return owner != null ? form.ShowDialog(owner) : form.ShowDialog();
        }

        /// <summary>
        /// Yields pages in a fixed order by intent: general, parking, motion, vehicle, process-unit
        /// pages, video-processing pages. Example: a 64-bit VideoProcess channel with a unit yields
        /// general, motion detection, vehicle detection, the unit's pages, then the
        /// video-processing pages. ImageProcess yields general and the unit's pages. Any other
        /// intent yields nothing.
        /// </summary>
        private static IEnumerable<ISetupControl> GetAlgSetupControls(VideoChannel videoChannel)
        {
            if (videoChannel.Intended == ChannelIntend.VideoProcess
                || videoChannel.Intended == ChannelIntend.ImageProcess
                || videoChannel.Intended == ChannelIntend.ParkingMonitoring)
            {
                if (videoChannel.ProcessUnit != null)
                {
                    yield return new GeneralAlgSetup(new ProcessUnitConfigurationContext(videoChannel));
                }
            }

            if (videoChannel.Intended == ChannelIntend.ParkingMonitoring)
            {
                yield return new ParkingMonitoringAlgorithmSetup(videoChannel.ProcessUnitConfiguration);
            }

            if (videoChannel.Intended == ChannelIntend.VideoProcess || videoChannel.Intended == ChannelIntend.ParkingMonitoring)
            {
                // Eight-byte pointers mean a 64-bit process; only then is the vehicle-detection
                // page offered.
                bool is64Bit = IntPtr.Size == 8;
                yield return new MotionDetectionSetup(videoChannel.ProcessUnitConfiguration,
                                                      videoChannel,
                                                      videoChannel.Kernel.AdvancedMode,
                                                      videoChannel.ProcessUnit.PhasesFactory);
                if (is64Bit)
                {
                    yield return new VehicleDetectionSetupControl(videoChannel.ProcessUnitConfiguration);
                }
            }

            if (videoChannel.Intended == ChannelIntend.VideoProcess || videoChannel.Intended == ChannelIntend.ImageProcess
                                                                    || videoChannel.Intended == ChannelIntend.ParkingMonitoring)
            {
                // The advanced-mode flag is passed so the process unit decides which of its own
                // pages to include.
                foreach (var control in videoChannel.ProcessUnit.GetSetupControls(videoChannel.Kernel.AdvancedMode))
                {
                    yield return control;
                }
            }

            // Video-processing pages apply to video processing channels only.
            if (videoChannel.Intended == ChannelIntend.VideoProcess)
            {
                foreach (var control in videoChannel.ProcessUnit.GetSetupControlsForVideoProcessing())
                {
                    yield return control;
                }
            }
        }

        /// <summary>
        /// Prefix for this class's string keys, such as ProcessParameters and
        /// VideoPreviewSourceDisplayName.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(VideoChannelExtensions));

        /// <summary>
        /// Presents a video stream's images as a preview source. All instances share one static
        /// description whose display name is localized with "Video" as the fallback text.
        /// </summary>
        private sealed class VideoStreamAsPreviewImageSource : IPreviewImageSource
        {
            public VideoStreamAsPreviewImageSource([NotNull] IImageSourceImages images)
            {
                Verify.Argument.IsNotNull(images, nameof(images));

                Images = images;
            }

            [NotNull]
            public PreviewImageSourceDescription Description => SharedDescription;

            [NotNull]
            public IImageSourceImages Images { get; }

            [NotNull]
            private static PreviewImageSourceDescription SharedDescription { get; } =
                new PreviewImageSourceDescription(null, new LocalizedString(LocalizationScope + "VideoPreviewSourceDisplayName", "Video"));
        }

        /// <summary>
        /// Binds a form to its list and to the kernel's lifetime. Closing the form unhooks both
        /// handlers and removes the entry. Kernel disposal unhooks both, closes the form and
        /// removes the entry.
        /// </summary>
        private sealed class FormTracker
        {
            private readonly List<FormTracker> _container;

            public FormTracker(List<FormTracker> container, VideoChannel videoChannel, Form form)
            {
                _container = container;
                VideoChannel = videoChannel;
                Form = form;
                videoChannel.Kernel.Disposing += OnKernelDisposing;
                form.FormClosed += OnFormClosed;
            }

            public VideoChannel VideoChannel { get; }

            public Form Form { get; }

            private void OnFormClosed(object sender, FormClosedEventArgs args)
            {
                Form.FormClosed -= OnFormClosed;
                VideoChannel.Kernel.Disposing -= OnKernelDisposing;
                _container.Remove(this);
            }

            private void OnKernelDisposing(object sender, EventArgs args)
            {
                // FormClosed is unhooked before Close so that OnFormClosed does not run during
                // Close and repeat the unsubscribe and removal.
                Form.FormClosed -= OnFormClosed;
                VideoChannel.Kernel.Disposing -= OnKernelDisposing;
                Form.Close();
                _container.Remove(this);
            }
        }

        /// <summary>
        /// Reads and writes the channel's SurveillanceOnly flag directly, so a change made in the
        /// setup UI applies to the channel at once, with no separate apply step.
        /// </summary>
        private sealed class ExternalProcessing : IExternalProcessing
        {
            private readonly VideoChannel _channel;

            public ExternalProcessing(VideoChannel channel)
            {
                Verify.Argument.IsNotNull(channel, nameof(channel));

                _channel = channel;
            }

            public bool IsSuspendProcessing
            {
                get { return _channel.SurveillanceOnly; }
                set { _channel.SurveillanceOnly = value; }
            }
        }

        /// <summary>
        /// Width and height are read from the last frame on each access, so they follow the most
        /// recent frame size rather than the size at construction.
        /// </summary>
        private sealed class VideoChannelResolutionInfo : IVideoResolutionInfo
        {
            public VideoChannelResolutionInfo(VideoChannel videoChannel)
            {
                Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
                VideoChannel = videoChannel;
            }

            private VideoChannel VideoChannel { get; }
            public int Height => VideoChannel.LastFrameSize.Height;
            public int Width => VideoChannel.LastFrameSize.Width;
        }
    }
}
