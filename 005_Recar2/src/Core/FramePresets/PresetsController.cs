/*
 * Turns a list of preset parameters into Preset objects and groups them into overlapping windows
 * of NumberOfActivePresets consecutive presets, one window starting at each possible index. One
 * group is active at a time. It can be set directly, shifted by a step with clamping at the ends,
 * or reset to the first. Each switch resets the presets of both the outgoing and the incoming
 * group. Example: 5 presets with 3 active give groups starting at 0, 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Core.FramePresets
{
    internal class PresetsController : IPresetController
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLog(nameof(PresetsController));
        #endregion

        #region Properties

        private byte NumberOfActivePresets { get; set; }

        public IReadOnlyList<Preset> AllPresets { get; private set; }

        public IReadOnlyList<PresetParameters> PresetsParameters { get; private set; }

        public IReadOnlyList<IPresetsGroup> PresetsGroups { get; private set; }

        public IPresetsGroup ActivePresetsGroup { get; private set; }
        #endregion

        #region Constructor Destructor
        public PresetsController(IReadOnlyList<PresetParameters> presets, byte numberOfActivePresets)
        {
            Verify.Argument.IsNotNull(presets, nameof(presets));
            // Requiring at least as many presets as the window size guarantees at least one group,
            // so First() below succeeds.
            Verify.Argument.IsTrue(presets.Count >= numberOfActivePresets, nameof(numberOfActivePresets));

            PresetsParameters = presets;

            AllPresets = presets.Select(x => new Preset(x)).ToList();

            NumberOfActivePresets = numberOfActivePresets;

            PresetsGroups = InitializePresetsGroups();

            ActivePresetsGroup = PresetsGroups.First();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Yields Count - NumberOfActivePresets + 1 groups; each group's Index equals the position
        /// of its first preset.
        /// </summary>
        private IReadOnlyList<IPresetsGroup> InitializePresetsGroups()
        {
            var index = 0;
            var presetsGroups = new List<IPresetsGroup>();

            for (; index + NumberOfActivePresets <= AllPresets.Count; index++)
            {
                presetsGroups.Add(new PresetsGroup(index, AllPresets.Skip(index).Take(NumberOfActivePresets).ToList()));
            }

            return presetsGroups.ToList();
        }

        private void ResetActivePresetsGroup()
        {
            if (ActivePresetsGroup != null)
            {
                foreach (var preset in ActivePresetsGroup.Presets)
                {
                    preset.Reset();
                }
            }
        }

        /// <summary>
        /// A new preset list replaces AllPresets only when it is non-empty and a different list
        /// instance, and null arguments keep the current values. Groups are rebuilt and the first
        /// is made active in every case, so any earlier selection is lost.
        /// </summary>
        public void UpdateParameters(IReadOnlyList<PresetParameters> presetsParameters = null, byte? numberOfActivePresets = null)
        {
            var reInitialPresetsList
                = presetsParameters?.Count > 0 && PresetsParameters != presetsParameters;
            var reInitialPresetsGroups
                = numberOfActivePresets != null && NumberOfActivePresets != (int?)numberOfActivePresets;

            if (reInitialPresetsList)
                AllPresets = presetsParameters.Select(x => new Preset(x)).ToList();

            if (reInitialPresetsGroups)
                NumberOfActivePresets = numberOfActivePresets.Value;

            PresetsGroups = InitializePresetsGroups();
            ActivePresetsGroup = PresetsGroups.First();
        }

        public void SetActivePresetsGroup(int groupIndex)
        {
            // Indices at or beyond the group count are ignored.
            if (PresetsGroups.Count > groupIndex)
            {
                ResetActivePresetsGroup();
                ActivePresetsGroup = PresetsGroups[groupIndex];
                ResetActivePresetsGroup();
            }
        }

        /// <summary>
        /// Example: with 3 groups, active index 2 and delta +1, the new index 3 is clamped to 2.
        /// That equals the current index, so nothing is reset.
        /// </summary>
        public void ShiftActivePresetsGroup(int delta)
        {
            if (delta == 0)
                return;

            var newIndex = ActivePresetsGroup.Index + delta;

            if (newIndex < 0)
            {
                newIndex = 0;
            }
            else if (newIndex >= PresetsGroups.Count)
            {
                newIndex = PresetsGroups.Count - 1;
            }

            if (newIndex != ActivePresetsGroup.Index)
            {
                Log.Info($"Presets group index {newIndex}");
                ResetActivePresetsGroup();
                ActivePresetsGroup = PresetsGroups[newIndex];
                ResetActivePresetsGroup();
            }
        }

        public void SetDefaultActivePresetsGroup()
        {
            ResetActivePresetsGroup();

            ActivePresetsGroup = PresetsGroups[0];

            ResetActivePresetsGroup();
        }
        #endregion
    }
}
