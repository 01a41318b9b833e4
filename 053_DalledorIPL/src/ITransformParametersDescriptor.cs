/*
 * Describes one transform's parameters through its name, its flags, a serializer for typed
 * parameters, and default parameter values.
 */
using Dalledor.AppServices;

namespace Dalledor.IPL;

public interface ITransformParametersDescriptor<T>
{
    string TransformName { get; }

    TransformParametersDescriptorFlags Flags { get; }

    IParametersSerializer<IImageTransformParameters<T>> Serializer { get; }

    IImageTransformParameters<T> Defaults { get; }
}
