/*
 * Adapts a pair of async delegates into an action: Start runs the "on" delegate and Stop runs the
 * "off" delegate. The base class tracks whether the action is executing, and this class only
 * launches the delegates and logs their failures.
 */
using System;
using System.Threading.Tasks;

using Dalledor.Diagnostics.Logs;

namespace Dalledor.Video.Interactive
{
    public class ToggleVideoSourceAsyncAction : VideoSourceAction
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ToggleVideoSourceAsyncAction));

        private readonly Func<Task> _on;
        private readonly Func<Task> _off;

        public ToggleVideoSourceAsyncAction(string name, string displayName, IVideoSourceActionGroup group, ActionType actionType, Func<Task> on, Func<Task> off) : base(name, displayName, group, actionType)
        {
            _on = on;
            _off = off;
        }

        /// <summary>
        /// Being async void, this returns to Start at the first incomplete await, so Start finishes
        /// before _on completes; a failure is logged as a warning and not rethrown. A null delegate
        /// makes this do nothing.
        /// </summary>
        protected override async void StartCore()
        {
            if (_on == null) return;

            try
            {
                await _on();
            }
            catch (Exception e)
            {
                Log.WarnFormat(e, "Failed to start video source action '{0}'", Name);
            }
        }

        protected override async void StopCore()
        {
            if (_off == null) return;

            try
            {
                await _off();
            }
            catch (Exception e)
            {
                Log.WarnFormat(e, "Failed to stop video source action '{0}'", Name);
            }
        }
    }
}
