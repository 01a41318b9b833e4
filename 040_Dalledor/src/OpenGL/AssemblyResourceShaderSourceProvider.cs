/*
 * Exposes the text of a resource embedded in an assembly as shader source. The constructor checks
 * and stores the assembly and resource name, and each GetShaderSource call opens the stream again,
 * reads it whole and returns it as a one-element array.
 */
using System;
using System.IO;
using System.Reflection;

namespace Dalledor.OpenGL
{
    public class AssemblyResourceShaderSourceProvider : IShaderSourceProvider
    {
        public AssemblyResourceShaderSourceProvider(Assembly assembly, string resourceName)
        {
            Verify.Argument.IsNotNull(assembly, "assembly");
            Verify.Argument.IsNeitherNullNorWhitespace(resourceName, "resourceName");

            Assembly = assembly;
            ResourceName = resourceName;
        }
        public Assembly Assembly { get; }
        public string ResourceName { get; }

        public string[] GetShaderSource()
        {
            using (Stream stream = Assembly.GetManifestResourceStream(ResourceName))
            {
                // GetManifestResourceStream returns null for an unknown name, so a missing
                // resource fails here with a message naming both the resource and the assembly.
                if (stream is null)
                {
                    throw new InvalidOperationException($"Resource '{ResourceName}' was not found in '{Assembly.GetName().Name}'.");
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    return new string[] { reader.ReadToEnd() };
                }
            }
        }
    }
}
