/*
 * Stores one window of presets with its starting index, replacing each preset with a new Preset
 * built from the same parameters except for the motion detection flag.
 */
using System.Collections.Generic;
using System.Linq;
using Dalledor;

namespace Recar2.Core.FramePresets
{
    public class PresetsGroup : IPresetsGroup
    {
        #region Fields
        private List<Preset> _presets;
        #endregion


        #region Properties

        public int Index { get; }

        public IReadOnlyList<Preset> Presets
        {
            get => _presets;
            // ToList copies into a private list, so UpdateMotionDetection can replace entries
            // without touching the caller's list.
            private set => _presets = value.ToList();
        }
        #endregion


        #region Constructor Destructor
        public PresetsGroup(int index, IReadOnlyList<Preset> presets)
        {
            Verify.Argument.IsNotNull(presets, nameof(presets));
            Verify.Argument.IsTrue(index >= 0, nameof(index));

            Index = index;
            Presets = presets;

            UpdateMotionDetection();
        }
        #endregion


        #region Functions

        #region Private
        private void UpdateMotionDetection()
        {
            #region add MotionDetection switch on for central preset
            // Middle index by integer division: 5 presets give 2, and 4 presets also give 2 (the
            // third). The new Preset objects are separate from the controller's AllPresets and
            // from other groups.
            var n = _presets.Count / 2;

            for (int i = 0; i < _presets.Count; i++)
            {
                _presets[i] = new Preset(new PresetParameters(_presets[i].Parameters.DuringFrames, i == n, _presets[i].Parameters.MotionDetectionDelayFrames, _presets[i].Parameters.ExposureTime, _presets[i].Parameters.Gain));
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
