/*
 * Reads the layer list straight from the model XML, without the engine. Every layer element under
 * the root's layers element is wrapped in NetworkLayerInfo and stored by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Dalledor.OpenVINO
{
    /// <summary>
    /// The layers of a network as its IR description (the model XML) lists them, by name.
    /// </summary>
    public sealed class NetworkInfo
    {
        private readonly Dictionary<string, NetworkLayerInfo> _layers;

        private NetworkInfo(XDocument document)
        {
            _layers = new Dictionary<string, NetworkLayerInfo>();
            XElement layers = document.Root?.Element("layers");
            if (layers != null)
            {
                // Layers without a name are dropped, and a later layer with the same name replaces
                // an earlier one.
                foreach (var layer in layers.Elements("layer").Select(e => new NetworkLayerInfo(e)))
                {
                    if (layer.Name != null)
                        _layers[layer.Name] = layer;
                }
            }
        }

        public static NetworkInfo Parse(byte[] model)
        {
            Verify.Argument.IsNotNull(model, nameof(model));

            // XDocument.Load throws when the bytes are not well-formed XML.
            using (var stream = new MemoryStream(model, false))
                return new NetworkInfo(XDocument.Load(stream));
        }

        public IEnumerable<NetworkLayerInfo> Layers => _layers.Values;

        /// <summary>
        /// The default comparer is used, so names match case-sensitively; a null name throws
        /// ArgumentNullException.
        /// </summary>
        public bool TryGetLayer(string name, out NetworkLayerInfo layer) => _layers.TryGetValue(name, out layer);
    }
}
