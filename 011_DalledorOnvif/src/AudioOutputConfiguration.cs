/*
 * Maps an audio output configuration element to an empty object without reading its content;
 * NotNullIfNotNull tells nullability analysis that a non-null element gives a non-null result.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class AudioOutputConfiguration
    {
        [return: NotNullIfNotNull("configuration")]
        internal static AudioOutputConfiguration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            return new AudioOutputConfiguration();
        }
    }
}
