/*
 * Writes keyed trigger metadata; Freeze yields an IActionContext, and IsFrozen reports whether
 * that has happened.
 */
namespace CarControl.Framework.Triggers
{
    public interface ITriggerMetadataWriter
    {
        bool IsFrozen { get; }

        IActionContext Freeze();

        void WriteData(string key, object data);
    }
}
