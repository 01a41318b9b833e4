/*
 * Holds one preset's settings: a frame count, whether motion detection is used and its delay in
 * frames, exposure time, and gain. Load reads each field from an element named after it, with the
 * value in a "Value" attribute, and falls back to the matching Defaults value when a field is
 * absent. Save writes the same five elements. No field is range-checked.
 */
namespace Recar2.Core
{
    using Dalledor;
    using Dalledor.AppServices;
    using Dalledor.Storage;
    using Dalledor.Verify;

    public sealed class PresetParameters
    {
        /// <summary>
        /// This must stay equal to the attribute name PresetImageSourceParameters uses, because
        /// both write into the same stored tree.
        /// </summary>
        private const string ValueAttributeName = "Value";
        public PresetParameters(
            int duringFrames,
            bool useMotionDetection,
            int motionDetectionDelayFrames,
            double exposureTime,
            double gain)
        {
            this.DuringFrames = duringFrames;
            this.UseMotionDetection = useMotionDetection;
            this.MotionDetectionDelayFrames = motionDetectionDelayFrames;
            this.ExposureTime = exposureTime;
            this.Gain = gain;
        }
        public int DuringFrames { get; }
        public bool UseMotionDetection { get; }
        public int MotionDetectionDelayFrames { get; }
        public double ExposureTime { get; }
        public double Gain { get; }

        /// <summary>
        /// Called once for each child of the "Presets" node, with that child as the reader. The
        /// reader is used without a null check.
        /// </summary>
        public static PresetParameters Load(IObjectStorageReader reader)
        {
            var duringFrames = reader.TryReadParameter("DuringFrames", ValueAttributeName, Defaults.DuringFrames);
            var useMotionDetection = reader.TryReadParameter("UseMotionDetection", ValueAttributeName, Defaults.UseMotionDetection);
            var motionDetectionDelayFrames = reader.TryReadParameter("MotionDetectionDelayFrames", ValueAttributeName, Defaults.MotionDetectionDelayFrames);
            var exposureTime = reader.TryReadParameter("ExposureTime", ValueAttributeName, Defaults.ExposureTime);
            var gain = reader.TryReadParameter("Gain", ValueAttributeName, Defaults.Gain);

            return new(duringFrames, useMotionDetection, motionDetectionDelayFrames, exposureTime, gain);
        }

        /// <summary>
        /// The element names here must match the ones Load reads. The caller opens and closes the
        /// surrounding "Preset" element.
        /// </summary>
        public void Save(IObjectStorageWriter writer)
        {
            writer.WriteParameter("DuringFrames", ValueAttributeName, this.DuringFrames);
            writer.WriteParameter("UseMotionDetection", ValueAttributeName, this.UseMotionDetection);
            writer.WriteParameter("MotionDetectionDelayFrames", ValueAttributeName, this.MotionDetectionDelayFrames);
            writer.WriteParameter("ExposureTime", ValueAttributeName, this.ExposureTime);
            writer.WriteParameter("Gain", ValueAttributeName, this.Gain);
        }

        /// <summary>
        /// Defaults are: 5 frames, motion detection off, delay 0, exposure time 2000, gain 0.
        /// Defaults is declared after Load, but static initializers run before any static member is
        /// used, so Load always sees it set.
        /// </summary>
        public static PresetParameters Defaults { get; } = new PresetParameters(
            duringFrames: 5,
            useMotionDetection: false,
            motionDetectionDelayFrames: 0,
            exposureTime: 2000,
            gain: 0);
    }
}
