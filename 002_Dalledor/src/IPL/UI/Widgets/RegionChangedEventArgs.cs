/*
 * Carries which aspects of a region changed, its location, its shape or both. The two static
 * instances are immutable and can be reused whenever only one of the flags is set.
 */
using System;

namespace Dalledor.IPL.UI.Widgets
{
    public class RegionChangedEventArgs : EventArgs
    {
        public RegionChangedEventArgs(bool locationChanged = false, bool shapeChanged = false)
        {
            LocationChanged = locationChanged;
            ShapeChanged = shapeChanged;
        }

        public bool LocationChanged { get; }

        public bool ShapeChanged { get; }

        public static RegionChangedEventArgs ForLocationChanged { get; } = new RegionChangedEventArgs(locationChanged: true);
        public static RegionChangedEventArgs ForShapeChanged { get; } = new RegionChangedEventArgs(shapeChanged: true);
    }
}
