/*
 * Immutable zoom value with an optional space, used for both zoom positions and zoom speeds.
 */
namespace Dalledor.Onvif;

public readonly struct Zoom
{
    public Zoom(float value, Space? space = null)
    {
        Value = value;
        Space = space;
    }

    public float Value { get; }
    public Space? Space { get; }
}
