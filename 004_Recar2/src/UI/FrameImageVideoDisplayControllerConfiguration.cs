/*
 * Keeps the overlay and display options of a FrameImageVideoDisplayController so they can be
 * copied from the controller, persisted and pushed back. FetchFrom reads the controller's current
 * state, and Save writes only the values that differ from the Default constants. Load reads them
 * back with those constants as fallbacks, and ApplyTo writes them into a controller. The contrast
 * bounds are tied to ShowImageContrast: they are saved, loaded and applied only while contrast
 * display is on. A typical cycle is FetchFrom then Save, and later Load then ApplyTo.
 */
namespace Recar2.UI
{
    using System.Collections.Generic;
    using System.Drawing;

    using Dalledor;
    using Dalledor.Diagnostics;
    using Dalledor.Storage;

    using Recar2.Core.UI;

    internal sealed class FrameImageVideoDisplayControllerConfiguration
    {
        /// <summary>
        /// Defaults used by the constructor, Save and Load. Changing one here changes which values
        /// Save omits and what a missing entry loads as.
        /// </summary>
        private static class Default
        {
            public const bool ShowChannelName = true;
            public const bool ShowFps = true;
            public const OverlayVisibility VideoSourceWidgetsVisibility = OverlayVisibility.OnHover;
            public const bool ShowVideoStream = true;
            public const bool ShowImageContrast = false;
            public const bool ShowRecognitionStage = false;
            public const bool ShowRecognizedNumber = true;
            public const bool ShowMotionData = false;
            public const bool ShowDecisionInfo = false;
        }

        public bool ShowChannelName
        {
            get; set;
        }

        public bool ShowFps
        {
            get; set;
        }

        public OverlayVisibility VideoSourceWidgetsVisibility
        {
            get; set;
        }

        public bool ShowVideoStream
        {
            get; set;
        }

        public bool ShowImageContrast
        {
            get; set;
        }

        public bool ShowRecognitionStage
        {
            get; set;
        }

        public bool ShowRecognizedNumber
        {
            get; set;
        }

        /// <summary>
        /// Bounds handed to the controller for the contrast overlay; Rectangle.Empty means no
        /// bounds are kept.
        /// </summary>
        public Rectangle ImageContrastBounds
        {
            get; set;
        }

        public bool ShowMotionData
        {
            get; set;
        }

        public bool ShowDecisionInfo { get; set; }

        /// <summary>
        /// True when any option differs from its default. The comparisons repeat the default values
        /// inline rather than reading Default, and they ignore ImageContrastBounds.
        /// </summary>
        public bool IsNotDefault
        {
            get
            {
                return !this.ShowChannelName ||
                       !this.ShowFps ||
                       !this.ShowVideoStream ||
                        this.ShowImageContrast ||
                        this.ShowRecognitionStage ||
                        this.ShowMotionData ||
                       !this.ShowRecognizedNumber ||
                        this.VideoSourceWidgetsVisibility != OverlayVisibility.OnHover ||
                        this.ShowDecisionInfo;
            }
        }

        /// <summary>
        /// Starts with every option at its default; ImageContrastBounds stays Rectangle.Empty.
        /// </summary>
        public FrameImageVideoDisplayControllerConfiguration()
        {
            this.ShowChannelName = Default.ShowChannelName;
            this.ShowFps = Default.ShowFps;
            this.ShowRecognizedNumber = Default.ShowRecognizedNumber;
            this.ShowVideoStream = Default.ShowVideoStream;
            this.ShowImageContrast = Default.ShowImageContrast;
            this.ShowRecognitionStage = Default.ShowRecognitionStage;
            this.ShowMotionData = Default.ShowMotionData;
            this.VideoSourceWidgetsVisibility = Default.VideoSourceWidgetsVisibility;
            this.ShowDecisionInfo = Default.ShowDecisionInfo;
        }

        /// <summary>
        /// Copies the controller's state. The FPS flag is read from the controller's Image rather
        /// than from the controller itself.
        /// </summary>
        public void FetchFrom(FrameImageVideoDisplayController controller)
        {
            Verify.Argument.IsNotNull(controller, "controller");

            this.ShowVideoStream = controller.ShowVideoStream;
            this.ShowChannelName = controller.ShowChannelName;
            this.ShowFps = controller.Image.FPSVisible;
            this.ShowImageContrast = controller.ShowImageContrast;
            this.ImageContrastBounds = controller.ImageContrastBounds;
            this.ShowRecognitionStage = controller.ShowRecognitionStage;
            this.ShowMotionData = controller.ShowMotionData;
            this.ShowRecognizedNumber = controller.ShowRecognizedNumber;
            this.VideoSourceWidgetsVisibility = controller.VideoSourceWidgetsVisibility;
            this.ShowDecisionInfo = controller.ShowDecisionInfo;
        }

        public void ApplyTo(FrameImageVideoDisplayController controller)
        {
            Verify.Argument.IsNotNull(controller, "controller");

            controller.ShowChannelName = this.ShowChannelName;
            controller.Image.FPSVisible = this.ShowFps;
            controller.ShowVideoStream = this.ShowVideoStream;
            controller.ShowRecognitionStage = this.ShowRecognitionStage;
            controller.ShowMotionData = this.ShowMotionData;
            controller.ShowRecognizedNumber = this.ShowRecognizedNumber;
            controller.VideoSourceWidgetsVisibility = this.VideoSourceWidgetsVisibility;

            // Bounds are pushed before the flag is set, and only when contrast is shown and the
            // bounds are non-empty. Otherwise the controller keeps whatever bounds it already had.
            if (this.ShowImageContrast)
            {
                if (!this.ImageContrastBounds.IsEmpty)
                    controller.ImageContrastBounds = this.ImageContrastBounds;
            }
            controller.ShowImageContrast = this.ShowImageContrast;

            controller.ShowDecisionInfo = this.ShowDecisionInfo;
        }

        /// <summary>
        /// Writes value only when EqualityComparer&lt;T&gt;.Default finds it different from
        /// defaultValue. Example: ShowFps false against a default of true is written; true is
        /// skipped, and Load falls back to true, so both cases round-trip.
        /// </summary>
        private static void SaveIfNotDefault<T>(IObjectStorageWriter writer, string name, T value, T defaultValue)
        {
            if (!EqualityComparer<T>.Default.Equals(value, defaultValue))
                writer.WriteParameter(name, value);
        }

        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, "writer");

            SaveIfNotDefault(writer, "ShowChannelName", this.ShowChannelName, Default.ShowChannelName);
            SaveIfNotDefault(writer, "ShowFps", this.ShowFps, Default.ShowFps);
            SaveIfNotDefault(writer, "VideoSourceWidgetsVisibility", this.VideoSourceWidgetsVisibility, Default.VideoSourceWidgetsVisibility);
            SaveIfNotDefault(writer, "ShowVideoStream", this.ShowVideoStream, Default.ShowVideoStream);
            SaveIfNotDefault(writer, "ShowRecognitionStage", this.ShowRecognitionStage, Default.ShowRecognitionStage);
            SaveIfNotDefault(writer, "ShowMotionData", this.ShowMotionData, Default.ShowMotionData);
            // Contrast is written as a unit: the flag and the bounds child object appear only when
            // contrast is on and the bounds are non-empty. If contrast is on but the bounds are
            // empty, nothing is written, and Load then yields ShowImageContrast false.
            if (this.ShowImageContrast)
            {
                if (!this.ImageContrastBounds.IsEmpty)
                {
                    writer.WriteParameter("ShowImageContrast", this.ShowImageContrast);
                    var rectNode = writer.BeginChildObject("ImageContrastBounds");
                    rectNode.WriteAttribute("X", this.ImageContrastBounds.X);
                    rectNode.WriteAttribute("Y", this.ImageContrastBounds.Y);
                    rectNode.WriteAttribute("Width", this.ImageContrastBounds.Width);
                    rectNode.WriteAttribute("Height", this.ImageContrastBounds.Height);
                    writer.EndChildObject(rectNode);
                }
            }
            SaveIfNotDefault(writer, "ShowRecognizedNumber", this.ShowRecognizedNumber, Default.ShowRecognizedNumber);
            SaveIfNotDefault(writer, "ShowDecisionInfo", this.ShowDecisionInfo, Default.ShowDecisionInfo);
        }

        /// <summary>
        /// Reads each option with its default as the fallback, so entries that Save skipped come
        /// back as defaults.
        /// </summary>
        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, "reader");

            this.ShowChannelName = reader.TryReadParameter("ShowChannelName", Default.ShowChannelName);
            this.ShowFps = reader.TryReadParameter("ShowFps", Default.ShowFps);
            this.ShowVideoStream = reader.TryReadParameter("ShowVideoStream", Default.ShowVideoStream);
            this.ShowRecognitionStage = reader.TryReadParameter("ShowRecognitionStage", Default.ShowRecognitionStage);
            this.ShowMotionData = reader.TryReadParameter("ShowMotionData", Default.ShowMotionData);
            this.ShowImageContrast = reader.TryReadParameter("ShowImageContrast", Default.ShowImageContrast);
            this.ShowRecognizedNumber = reader.TryReadParameter("ShowRecognizedNumber", Default.ShowRecognizedNumber);
            this.ShowDecisionInfo = reader.TryReadParameter("ShowDecisionInfo", Default.ShowDecisionInfo);
            this.VideoSourceWidgetsVisibility = reader.TryReadParameter("VideoSourceWidgetsVisibility", Default.VideoSourceWidgetsVisibility);
            // Bounds are read only when the flag was stored as true, and Save writes that flag
            // only together with the bounds child. When contrast is off, ImageContrastBounds keeps
            // its previous value.
            if (this.ShowImageContrast)
            {
                var rectNode = reader.TryGetChildStorage("ImageContrastBounds");
                if (rectNode != null)
                    this.ImageContrastBounds = new Rectangle(rectNode.ReadAttribute<int>("X"), rectNode.ReadAttribute<int>("Y"),
                                                             rectNode.ReadAttribute<int>("Width"), rectNode.ReadAttribute<int>("Height"));
                else
                    this.ImageContrastBounds = Rectangle.Empty;
            }
        }
    }
}
