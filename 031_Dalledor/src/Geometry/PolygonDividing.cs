/*
 * Holds an internal class with no fields; its constructor does nothing.
 */
namespace Dalledor.Geometry
{
    class PolygonDividing
    {
        public PolygonDividing()
        {

        }
    }
}
