/*
 * Builds YOLO decoding parameters from the data attributes of a network layer. The layer is either
 * given directly or looked up by name in a NetworkInfo.
 */
using System;

namespace Dalledor.OpenVINO
{
    public static class Yolo
    {
        public static bool TryGetOutputParameters(NetworkInfo network, string layerName, out YoloOutputParameters parameters)
        {
            Verify.Argument.IsNotNull(network, nameof(network));
            Verify.Argument.IsNeitherNullNorWhitespace(layerName, nameof(layerName));

            // An unknown layer name is reported as false, not as an exception.
            if (!network.TryGetLayer(layerName, out NetworkLayerInfo layer))
            {
                parameters = null;
                return false;
            }

            return TryGetOutputParameters(layer, out parameters);
        }

        /// <summary>
        /// Succeeds only when anchors parses as a float list, classes, coords and num parse as
        /// integers, and every anchor is above zero; an empty anchors list passes that last test.
        /// Any failure gives false with null parameters.
        /// </summary>
        public static bool TryGetOutputParameters(NetworkLayerInfo layer, out YoloOutputParameters parameters)
        {
            Verify.Argument.IsNotNull(layer, nameof(layer));

            if (layer.TryGetDataValue("anchors", out float[] anchors) &&
                layer.TryGetDataValue("classes", out int classes) &&
                layer.TryGetDataValue("coords", out int coords) &&
                layer.TryGetDataValue("num", out int num))
            {
                if (!Array.TrueForAll(anchors, a => a > 0))
                {
                    parameters = null;
                    return false;
                }

                parameters = new YoloOutputParameters(anchors, classes, coords, num);
                return true;
            }

            parameters = null;
            return false;
        }
    }
}
