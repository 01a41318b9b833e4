/*
 * Base class for named camera-control actions. The public Start and Stop guard a single executing
 * flag and pass the actual work to the overridable StartCore and StopCore, so calls must alternate
 * Start, Stop, Start.
 */
namespace Dalledor.Video.Interactive
{
    public abstract class VideoSourceAction : IVideoSourceAction
    {
        protected VideoSourceAction(string name, string displayName, IVideoSourceActionGroup group, ActionType actionType)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNeitherNullNorWhitespace(displayName, nameof(displayName));

            Name = name;
            DisplayName = displayName;
            Group = group;
            ActionType = actionType;
        }

        protected virtual void StartCore()
        {
        }

        protected virtual void StopCore()
        {
        }

        public string Name { get; }

        public string DisplayName { get; }

        public IVideoSourceActionGroup Group { get; }

        public ActionType ActionType { get; }

        public bool IsExecuting { get; private set; }

        public void Start()
        {
            Verify.State.IsFalse(IsExecuting, "Action is already executing.");

            // The flag is set before StartCore runs, so the action counts as executing even if
            // StartCore throws; a second Start then fails, while Stop is allowed.
            IsExecuting = true;

            StartCore();
        }

        public void Stop()
        {
            Verify.State.IsTrue(IsExecuting, "Action is not executing.");

            StopCore();
            // The flag is cleared only after StopCore returns, so if StopCore throws it stays
            // true.
            IsExecuting = false;
        }
    }
}
