namespace Dalledor.Video.Interactive
{
    /// <summary>
    /// An action that a user can take on a video source (zoom, focus...): it runs from
    /// <see cref="Start"/> until <see cref="Stop"/>.
    /// </summary>
    public interface IVideoSourceAction
    {
        string Name { get; }

        string DisplayName { get; }

        /// <summary>Gets the group the action is shown in; may be null.</summary>
        IVideoSourceActionGroup Group { get; }

        ActionType ActionType { get; }

        bool IsExecuting { get; }

        void Start();

        void Stop();
    }

    /// <summary>
    /// A group of actions of a video source shown together.
    /// </summary>
    public interface IVideoSourceActionGroup
    {
        string Name { get; }

        string DisplayName { get; }

        ControlGroup ControlGroup { get; }
    }

    /// <summary>
    /// What an action does within its group.
    /// </summary>
    public enum ActionType
    {
        Other,
        Increase,
        Decrease,
        ZoomIn,
        ZoomOut
    }

    /// <summary>
    /// The camera control that a group of actions drives.
    /// </summary>
    public enum ControlGroup
    {
        Other,
        Zoom,
        Focus,
        Iris,
        Pan,
        Tilt
    }
}
