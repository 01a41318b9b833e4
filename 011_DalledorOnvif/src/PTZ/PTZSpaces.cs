/*
 * Holds the coordinate spaces a PTZ node reports, grouped into eight lists by kind of motion.
 * Parse makes one pass over the element's direct children and dispatches each by qualified name.
 * Pan/tilt position, translation and velocity spaces go to Space2DDescription.Parse; the zoom
 * spaces and both speed spaces go to Space1DDescription.Parse. Children with any other name are
 * skipped. The resulting lists go straight into the constructor and are exposed read-only.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public class PTZSpaces
    {
        internal static PTZSpaces Parse(XElement element)
        {
            // Each list starts empty, so a kind the device does not report yields an empty list
            // rather than null.
            List<Space2DDescription> absolutePanTiltPositionSpaces = new List<Space2DDescription>();
            List<Space1DDescription> absoluteZoomPositionSpaces = new List<Space1DDescription>();
            List<Space2DDescription> relativePanTiltTranslationSpaces = new List<Space2DDescription>();
            List<Space1DDescription> relativeZoomTranslationSpaces = new List<Space1DDescription>();
            List<Space2DDescription> continuousPanTiltVelocitySpaces = new List<Space2DDescription>();
            List<Space1DDescription> continuousZoomVelocitySpaces = new List<Space1DDescription>();
            List<Space1DDescription> panTiltSpeedSpaces = new List<Space1DDescription>();
            List<Space1DDescription> zoomSpeedSpaces = new List<Space1DDescription>();

            // Only direct children are visited, in document order. Each list therefore keeps the
            // device's order, and repeated elements of one kind each add their own entry.
            foreach (XElement child in element.Elements())
            {
                if (child.Name == Schema.AbsolutePanTiltPositionSpace)
                {
                    absolutePanTiltPositionSpaces.Add(Space2DDescription.Parse(child));
                }
                else if (child.Name == Schema.AbsoluteZoomPositionSpace)
                {
                    absoluteZoomPositionSpaces.Add(Space1DDescription.Parse(child));
                }
                else if (child.Name == Schema.RelativePanTiltTranslationSpace)
                {
                    relativePanTiltTranslationSpaces.Add(Space2DDescription.Parse(child));
                }
                else if (child.Name == Schema.RelativeZoomTranslationSpace)
                {
                    relativeZoomTranslationSpaces.Add(Space1DDescription.Parse(child));
                }
                else if (child.Name == Schema.ContinuousPanTiltVelocitySpace)
                {
                    continuousPanTiltVelocitySpaces.Add(Space2DDescription.Parse(child));
                }
                else if (child.Name == Schema.ContinuousZoomVelocitySpace)
                {
                    continuousZoomVelocitySpaces.Add(Space1DDescription.Parse(child));
                }
                else if (child.Name == Schema.PanTiltSpeedSpace)
                {
                    // Pan/tilt speed is a single scalar, so it is parsed as a 1D description even
                    // though it concerns pan/tilt.
                    panTiltSpeedSpaces.Add(Space1DDescription.Parse(child));
                }
                else if (child.Name == Schema.ZoomSpeedSpace)
                {
                    zoomSpeedSpaces.Add(Space1DDescription.Parse(child));
                }
            }
            // The List objects built above are passed on as IReadOnlyList; nothing here copies
            // them.
            return new PTZSpaces(
                absolutePanTiltPositionSpaces,
                absoluteZoomPositionSpaces,
                relativePanTiltTranslationSpaces,
                relativeZoomTranslationSpaces,
                continuousPanTiltVelocitySpaces,
                continuousZoomVelocitySpaces,
                panTiltSpeedSpaces,
                zoomSpeedSpaces);
        }

        /// <summary>
        /// Arguments are stored exactly as given, with no null checks, so a direct caller can leave
        /// any list null.
        /// </summary>
        public PTZSpaces(IReadOnlyList<Space2DDescription> absolutePanTiltPositionSpaces,
            IReadOnlyList<Space1DDescription> absoluteZoomPositionSpaces,
            IReadOnlyList<Space2DDescription> relativePanTiltTranslationSpaces,
            IReadOnlyList<Space1DDescription> relativeZoomTranslationSpaces,
            IReadOnlyList<Space2DDescription> continuousPanTiltVelocitySpaces,
            IReadOnlyList<Space1DDescription> continuousZoomVelocitySpaces,
            IReadOnlyList<Space1DDescription> panTiltSpeedSpaces,
            IReadOnlyList<Space1DDescription> zoomSpeedSpaces)
        {
            AbsolutePanTiltPositionSpaces = absolutePanTiltPositionSpaces;
            AbsoluteZoomPositionSpaces = absoluteZoomPositionSpaces;
            RelativePanTiltTranslationSpaces = relativePanTiltTranslationSpaces;
            RelativeZoomTranslationSpaces = relativeZoomTranslationSpaces;
            ContinuousPanTiltVelocitySpaces = continuousPanTiltVelocitySpaces;
            ContinuousZoomVelocitySpaces = continuousZoomVelocitySpaces;
            PanTiltSpeedSpaces = panTiltSpeedSpaces;
            ZoomSpeedSpaces = zoomSpeedSpaces;
        }

        public IReadOnlyList<Space2DDescription> AbsolutePanTiltPositionSpaces { get; }

        public IReadOnlyList<Space1DDescription> AbsoluteZoomPositionSpaces { get; }

        public IReadOnlyList<Space2DDescription> RelativePanTiltTranslationSpaces { get; }

        public IReadOnlyList<Space1DDescription> RelativeZoomTranslationSpaces { get; }

        public IReadOnlyList<Space2DDescription> ContinuousPanTiltVelocitySpaces { get; }

        public IReadOnlyList<Space1DDescription> ContinuousZoomVelocitySpaces { get; }

        public IReadOnlyList<Space1DDescription> PanTiltSpeedSpaces { get; }

        public IReadOnlyList<Space1DDescription> ZoomSpeedSpaces { get; }

        /// <summary>
        /// All names are in the ver10 schema namespace, so a child in another namespace matches
        /// none of them and is skipped by Parse.
        /// </summary>
        private static class Schema
        {
            public static XName AbsolutePanTiltPositionSpace = XName.Get("AbsolutePanTiltPositionSpace", "http://www.onvif.org/ver10/schema");
            public static XName AbsoluteZoomPositionSpace = XName.Get("AbsoluteZoomPositionSpace", "http://www.onvif.org/ver10/schema");
            public static XName RelativePanTiltTranslationSpace = XName.Get("RelativePanTiltTranslationSpace", "http://www.onvif.org/ver10/schema");
            public static XName RelativeZoomTranslationSpace = XName.Get("RelativeZoomTranslationSpace", "http://www.onvif.org/ver10/schema");
            public static XName ContinuousPanTiltVelocitySpace = XName.Get("ContinuousPanTiltVelocitySpace", "http://www.onvif.org/ver10/schema");
            public static XName ContinuousZoomVelocitySpace = XName.Get("ContinuousZoomVelocitySpace", "http://www.onvif.org/ver10/schema");
            public static XName PanTiltSpeedSpace = XName.Get("PanTiltSpeedSpace", "http://www.onvif.org/ver10/schema");
            public static XName ZoomSpeedSpace = XName.Get("ZoomSpeedSpace", "http://www.onvif.org/ver10/schema");
            public static XName Extension = XName.Get("Extension", "http://www.onvif.org/ver10/schema");
        }
    }
}
