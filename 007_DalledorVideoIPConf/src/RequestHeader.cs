/*
 * A named request header whose value starts empty and may be replaced; ToString gives the 'Name:
 * Value' line form.
 */
using Dalledor;

namespace Dalledor.Video.IPConf
{
    internal class RequestHeader
    {
        public RequestHeader(string name)
        {
            Name = name;
            Value = "";
        }

        public string Name { get; }

        public string Value { get; set; }
        
        public override string ToString()
        {
            return Name + ": " + Value;
        }
    }
}
