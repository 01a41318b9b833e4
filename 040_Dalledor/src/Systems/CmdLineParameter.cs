/*
 * Minimal ICmdLineParameter that carries only a name, rejecting a null or whitespace name.
 */
namespace Dalledor.Systems
{
    public class CmdLineParameter : ICmdLineParameter
    {
        public CmdLineParameter(string name)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, "name");
            Name = name;
        }

        public string Name { get; }
    } 
}
