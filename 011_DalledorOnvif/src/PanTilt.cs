/*
 * Immutable pan and tilt pair with an optional space, used by the move calls for both positions
 * and speeds.
 */
namespace Dalledor.Onvif;

public readonly struct PanTilt
{
    public PanTilt(float pan, float tilt, Space? space = null)
    {
        Pan = pan;
        Tilt = tilt;
        Space = space;
    }

    public float Pan { get; }
    public float Tilt { get; }
    public Space? Space { get; }
}
