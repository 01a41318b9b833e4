/*
 * Rectangle tagged with an id, giving position posX, posY and extent sizeX, sizeY.
 */
namespace Dalledor.OpenVINO.Native;

internal struct roi
{
    public nuint id;
    public nuint posX;
    public nuint posY;
    public nuint sizeX;
    public nuint sizeY;
}
