/*
 * Describes one layer port: its id attribute and its sizes from the dim child elements, taken in
 * document order and handed to Dimensions.Define.
 */
using System.Linq;
using System.Xml.Linq;

namespace Dalledor.OpenVINO
{
    public sealed class NetworkLayerPortInfo
    {
        internal NetworkLayerPortInfo(XElement element)
        {
            Id = (int)element.Attribute("id");
            Dimensions = Dimensions.Define(element.Elements("dim").Select(e => (int)e).ToArray());
        }

        public int Id { get; }
        public Dimensions Dimensions { get; }
    }
}
