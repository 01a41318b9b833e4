/*
 * Four corner points of a quadrangle as integer pairs, numbered 0 to 3.
 */
namespace CarControl.DataStorage
{
    public interface IQuadrangleCoordinates
    {
        int X0 { get; }
        int Y0 { get; }
        int X1 { get; }
        int Y1 { get; }
        int X2 { get; }
        int Y2 { get; }
        int X3 { get; }
        int Y3 { get; }
    }
}
