/*
 * Reads one stencil definition from an XML element: the Id attribute, plus Regex and Sample
 * children matched by local name. Values are gathered in locals and assigned together at the end,
 * so a bad pattern that makes the Regex constructor throw leaves the earlier property values
 * unchanged.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Recar2.Models
{
    public sealed class OpenVinoStencil : IOpenVinoStencil
    {
        public string Id { get; private set; }
        public Regex Regex { get; private set; }
        public string Sample { get; private set; }

        public void Load(XElement stencilsElement)
        {
            var id = stencilsElement.Attribute("Id")?.Value ?? string.Empty;
            Regex regex = null;
            var sample = string.Empty;

            // Unknown child elements are ignored, and when a child repeats, the last one wins.
            foreach (var element in stencilsElement.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "Regex":
                        var regexAttribute = element.Attribute("Value");
                        if (regexAttribute != null)
                        {
                            regex = new Regex(regexAttribute.Value);
                        }
                        break;
                    case "Sample":
                         sample = element.Attribute("Value")?.Value ?? string.Empty;
                        break;
                }
            }

            Id = id;
            Regex = regex;
            Sample = sample;
        }
        public override string ToString()
        {
            return Id;
        }
    }
}
