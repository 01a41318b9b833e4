/*
 * Maps a configuration element to an empty AudioDecoderConfiguration without reading any content;
 * a null element yields null.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class AudioDecoderConfiguration
    {
        internal static AudioDecoderConfiguration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            return new AudioDecoderConfiguration();
        }
    }
}
