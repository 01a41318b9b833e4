/*
 * Tracks how many frames a PresetParameters preset stays active. NextFrame advances a counter
 * starting at -1 and returns false once it reaches DuringFrames, resetting itself to -1.
 * IsMotionDetection reads the same counter. FrameMetadataKey is a fixed key in the Preset metadata
 * namespace.
 */
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Core.FramePresets
{
    public sealed class Preset
    {
        private static MetadataKeyNamespace Namespace { get; } = MetadataKeyNamespace.Get(nameof(Preset));
        public static MetadataKey FrameMetadataKey { get; } = new MetadataKey(Namespace, 100);

        public PresetParameters Parameters { get; set; }

        private int _counter;

        /// <summary>
        /// For example, with DuringFrames 5 and a delay of 2, the counter runs from 0 to 4. Motion
        /// detection is on from counter 2 onward, and always on when DuringFrames is 0.
        /// </summary>
        public bool IsMotionDetection =>
            Parameters.DuringFrames == 0 || (Parameters.UseMotionDetection && _counter >= Parameters.MotionDetectionDelayFrames);

        public Preset(PresetParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Parameters = parameters;
            // The counter starts at -1 so the first NextFrame call yields counter 0.
            _counter = -1;
        }

        /// <summary>
        /// Returns true while the preset is still active. With DuringFrames 0, the very first call
        /// returns false.
        /// </summary>
        public bool NextFrame()
        {
            _counter++;
            if (_counter >= Parameters.DuringFrames)
            {
                _counter = -1;
                return false;
            }

            return true;
        }

        public void Reset()
        {
            _counter = -1;
        }

        public override string ToString()
        {
            return $"During: {Parameters.DuringFrames}/{_counter} frames, motion: {Parameters.UseMotionDetection}/{Parameters.MotionDetectionDelayFrames}, gain: {Parameters.Gain:0.0}, exposure: {Parameters.ExposureTime} ms";
        }
    }
}
