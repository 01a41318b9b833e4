/*
 * Exposes a string Name.
 */
namespace CarControl.Framework
{
    public interface INamed
    {
        string Name { get; }
    }
}
