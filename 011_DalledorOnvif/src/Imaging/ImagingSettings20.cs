/*
 * Turns an imaging settings element into one object that gathers the imaging settings, each left
 * null when the device omitted it. Parse looks up the direct children first, then walks the nested
 * Extension chain to reach settings that appear only one, two or three levels deep. Each compound
 * setting is handed to its own type's Parse, and the shown ones return null for a missing element.
 * Simple numbers become nullable floats. The constructor and setters only store values and check
 * no ranges.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class ImagingSettings20
    {
        /// <summary>
        /// One ver10 schema namespace serves both the direct children and the elements nested
        /// inside Extension, so these names are reused at every level.
        /// </summary>
        private static class Schema
        {
            public static readonly XName BacklightCompensation =
                XName.Get("BacklightCompensation", "http://www.onvif.org/ver10/schema");

            public static readonly XName Brightness = XName.Get("Brightness", "http://www.onvif.org/ver10/schema");
            public static readonly XName ColorSaturation = XName.Get("ColorSaturation", "http://www.onvif.org/ver10/schema");
            public static readonly XName Contrast = XName.Get("Contrast", "http://www.onvif.org/ver10/schema");
            public static readonly XName Exposure = XName.Get("Exposure", "http://www.onvif.org/ver10/schema");
            public static readonly XName Focus = XName.Get("Focus", "http://www.onvif.org/ver10/schema");
            public static readonly XName IrCutFilter = XName.Get("IrCutFilter", "http://www.onvif.org/ver10/schema");
            public static readonly XName Sharpness = XName.Get("Sharpness", "http://www.onvif.org/ver10/schema");

            public static readonly XName WideDynamicRange =
                XName.Get("WideDynamicRange", "http://www.onvif.org/ver10/schema");

            public static readonly XName WhiteBalance = XName.Get("WhiteBalance", "http://www.onvif.org/ver10/schema");
            public static readonly XName Extension = XName.Get("Extension", "http://www.onvif.org/ver10/schema");

            public static readonly XName ImageStabilization =
                XName.Get("ImageStabilization", "http://www.onvif.org/ver10/schema");

            public static readonly XName IrCutFilterAutoAdjustment =
                XName.Get("IrCutFilterAutoAdjustment", "http://www.onvif.org/ver10/schema");

            public static readonly XName ToneCompensation =
                XName.Get("ToneCompensation", "http://www.onvif.org/ver10/schema");

            public static readonly XName Defogging = XName.Get("Defogging", "http://www.onvif.org/ver10/schema");
            public static readonly XName NoiseReduction = XName.Get("NoiseReduction", "http://www.onvif.org/ver10/schema");
        }

        public ImagingSettings20(BacklightCompensation20 backlightCompensation, float? brightness, float? colorSaturation, float? contrast,
            Exposure20 exposure, FocusConfiguration20 focus, IrCutFilterMode? irCutFilter, float? sharpness,
            WideDynamicRange20 wideDynamicRange, WhiteBalance20 whiteBalance, ImageStabilizationOptions imageStabilization,
            List<IrCutFilterAutoAdjustmentOptions> irCutFilterAutoAdjustment, ToneCompensationOptions toneCompensation,
            DefoggingOptions defogging, NoiseReductionOptions noiseReduction)
        {
            this.BacklightCompensation = backlightCompensation;
            this.Brightness = brightness;
            this.ColorSaturation = colorSaturation;
            this.Contrast = contrast;
            this.Exposure = exposure;
            this.Focus = focus;
            this.IrCutFilter = irCutFilter;
            this.Sharpness = sharpness;
            this.WideDynamicRange = wideDynamicRange;
            this.WhiteBalance = whiteBalance;
            this.ImageStabilization = imageStabilization;
            this.IrCutFilterAutoAdjustment = irCutFilterAutoAdjustment;
            this.ToneCompensation = toneCompensation;
            this.Defogging = defogging;
            this.NoiseReduction = noiseReduction;
        }

        public BacklightCompensation20 BacklightCompensation { get; set; }
        public float? Brightness { get; set; }
        public float? ColorSaturation { get; set; }
        public float? Contrast { get; set; }
        public Exposure20 Exposure { get; set; }
        public FocusConfiguration20 Focus { get; set; }
        public IrCutFilterMode? IrCutFilter { get; set; }
        public float? Sharpness { get; set; }
        public WideDynamicRange20 WideDynamicRange { get; set; }
        public WhiteBalance20 WhiteBalance { get; set; }
        public ImageStabilizationOptions ImageStabilization { get; set; }
        /// <summary>
        /// Null when no IrCutFilterAutoAdjustment element exists; otherwise it holds one entry per
        /// element, in document order.
        /// </summary>
        public List<IrCutFilterAutoAdjustmentOptions> IrCutFilterAutoAdjustment { get; set; }
        public ToneCompensationOptions ToneCompensation { get; set; }
        public DefoggingOptions Defogging { get; set; }
        public NoiseReductionOptions NoiseReduction { get; set; }

        /// <summary>
        /// Only upper-case ON, OFF and AUTO are mapped. Any other text throws FormatException,
        /// which aborts the whole settings Parse.
        /// </summary>
        private static IrCutFilterMode ParseIrCutFilterMode(string value)
        {
            return value switch
            {
                "ON" => IrCutFilterMode.On,
                "OFF" => IrCutFilterMode.Off,
                "AUTO" => IrCutFilterMode.Auto,
                _ => throw new FormatException("Unknown IR cur filter mode: " + value)
            };
        }

        /// <summary>
        /// The element itself is not checked for null, so callers pass an existing settings
        /// element; every child lookup below is optional.
        /// </summary>
        internal static ImagingSettings20 Parse(XElement element)
        {
            var backlightCompensationElement = element.Element(Schema.BacklightCompensation);
            var brightnessElement = element.Element(Schema.Brightness);
            var colorSaturationElement = element.Element(Schema.ColorSaturation);
            var contrastElement = element.Element(Schema.Contrast);
            var exposureElement = element.Element(Schema.Exposure);
            var focusElement = element.Element(Schema.Focus);
            var irCutFilterElement = element.Element(Schema.IrCutFilter);
            var sharpnessElement = element.Element(Schema.Sharpness);
            var wideDynamicRangeElement = element.Element(Schema.WideDynamicRange);
            var whiteBalanceElement = element.Element(Schema.WhiteBalance);

            // The extension variable acts as a cursor. Each step replaces it with its own nested
            // Extension child, so later lookups read one level deeper.
            var extension = element.Element(Schema.Extension);

            // These stay null unless the matching extension level exists, so the child parsers
            // below receive null and return null.
            XElement imageStabilizationElement = null;
            XElement toneCompensationElement = null;
            List<IrCutFilterAutoAdjustmentOptions> irCutFilterAutoAdjustment = null;
            XElement defoggingElement = null;
            XElement noiseReductionElement = null;

            if (extension != null)
            {
                // The first extension level carries only image stabilization, and it must be read
                // before the cursor moves one level down.
                imageStabilizationElement = extension.Element(Schema.ImageStabilization);
                extension = extension.Element(Schema.Extension);

                if (extension != null)
                {
                    // For example, two IrCutFilterAutoAdjustment elements at the second level give
                    // a two-item list. None gives null rather than an empty list, because the list
                    // is created only inside the loop.
                    foreach (var irCutFilterAutoAdjustmentElement in extension.Elements(Schema.IrCutFilterAutoAdjustment))
                    {
                        irCutFilterAutoAdjustment ??= new List<IrCutFilterAutoAdjustmentOptions>();
                        irCutFilterAutoAdjustment.Add(IrCutFilterAutoAdjustmentOptions.Parse(irCutFilterAutoAdjustmentElement));
                    }

                    // The third level holds tone compensation, defogging and noise reduction. If
                    // any outer Extension is missing, all of these deeper settings stay null.
                    extension = extension.Element(Schema.Extension);
                    if (extension != null)
                    {
                        toneCompensationElement = extension.Element(Schema.ToneCompensation);
                        defoggingElement = extension.Element(Schema.Defogging);
                        noiseReductionElement = extension.Element(Schema.NoiseReduction);
                    }
                }
            }

            // Absent numeric children become null through the nullable float casts. The IR cut
            // filter mode is parsed only when its element exists and is otherwise null.
            return new ImagingSettings20(
                BacklightCompensation20.Parse(backlightCompensationElement),
                (float?)brightnessElement,
                (float?)colorSaturationElement,
                (float?)contrastElement,
                Exposure20.Parse(exposureElement),
                FocusConfiguration20.Parse(focusElement),
                irCutFilterElement != null ? ParseIrCutFilterMode((string)irCutFilterElement) : default(IrCutFilterMode?),
                (float?)sharpnessElement,
                WideDynamicRange20.Parse(wideDynamicRangeElement),
                WhiteBalance20.Parse(whiteBalanceElement),
                ImageStabilizationOptions.Parse(imageStabilizationElement),
                irCutFilterAutoAdjustment,
                ToneCompensationOptions.Parse(toneCompensationElement),
                DefoggingOptions.Parse(defoggingElement),
                NoiseReductionOptions.Parse(noiseReductionElement));
        }
    }
}
