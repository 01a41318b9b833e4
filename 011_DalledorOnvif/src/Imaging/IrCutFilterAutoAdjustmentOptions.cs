/*
 * Parses one IR cut filter auto adjustment element into its boundary types, an optional boundary
 * offset flag and an optional range of response durations. ImagingSettings20.Parse calls it once
 * for each such element. It collects every BoundaryType child in order through ParseBoundaryType
 * and passes a ResponseTimeRange child to Parsers.ParseDurationRange when one is present.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

// ReSharper disable InconsistentNaming
namespace Dalledor.Onvif.Imaging
{
    public class IrCutFilterAutoAdjustmentOptions
    {
        private static class Schema
        {
            public static readonly XName BoundaryType = XName.Get("BoundaryType", "http://www.onvif.org/ver10/schema");
            public static readonly XName BoundaryOffset = XName.Get("BoundaryOffset", "http://www.onvif.org/ver10/schema");
            public static readonly XName ResponseTimeRange = XName.Get("ResponseTimeRange", "http://www.onvif.org/ver10/schema");
        }

        public IrCutFilterAutoAdjustmentOptions(
            List<IrCutFilterAutoBoundaryType> boundaryTypes,
            bool? boundaryOffset,
            Range<TimeSpan> responseTimeRange)
        {
            this.BoundaryTypes = boundaryTypes;
            this.BoundaryOffset = boundaryOffset;
            this.ResponseTimeRange = responseTimeRange;
        }

        public List<IrCutFilterAutoBoundaryType> BoundaryTypes { get; set; }
        public bool? BoundaryOffset { get; set; }
        public Range<TimeSpan> ResponseTimeRange { get; set; }

        /// <summary>
        /// Uses a case-sensitive exact match on the four names; unknown text throws
        /// FormatException.
        /// </summary>
        private static IrCutFilterAutoBoundaryType ParseBoundaryType(string value)
        {
            return value switch
            {
                "Common" => IrCutFilterAutoBoundaryType.Common,
                "ToOn" => IrCutFilterAutoBoundaryType.ToOn,
                "ToOff" => IrCutFilterAutoBoundaryType.ToOff,
                "Extended" => IrCutFilterAutoBoundaryType.Extended,
                _ => throw new FormatException("Unknown IR cut filter auto boundary type: " + value)
            };
        }

        /// <summary>
        /// There is no null guard; the caller in ImagingSettings20 passes elements it has just
        /// enumerated.
        /// </summary>
        internal static IrCutFilterAutoAdjustmentOptions Parse(XElement element)
        {
            // Empty rather than null when there are no BoundaryType children.
            var boundaryTypes = new List<IrCutFilterAutoBoundaryType>();
            foreach (var boundaryTypeElement in element.Elements(Schema.BoundaryType))
            {
                boundaryTypes.Add(ParseBoundaryType((string)boundaryTypeElement));
            }

            var responseTimeRange = element.Element(Schema.ResponseTimeRange);

            // The nullable bool cast yields null when BoundaryOffset is absent and otherwise reads
            // XML boolean text such as true, false, 1 or 0. A missing ResponseTimeRange leaves the
            // range null.
            return new IrCutFilterAutoAdjustmentOptions(
                boundaryTypes,
                (bool?)element.Element(Schema.BoundaryOffset)!,
                responseTimeRange != null ? Parsers.ParseDurationRange(responseTimeRange) : default!);
        }
    }
}
