/*
 * Compiles one shader of the given type from its provider's source when the first holder asks for
 * it, and deletes the shader when the base class frees the value.
 */
using System;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// A shader compiled from the source its provider gives.
	/// </summary>
	[CLSCompliant(false)]
	public class ShaderResource : Resource<uint>
	{
		public ShaderResource(IShaderSourceProvider sourceProvider, ShaderType type)
		{
			Verify.Argument.IsNotNull(sourceProvider, nameof(sourceProvider));

			SourceProvider = sourceProvider;
			Type = type;
		}

		public IShaderSourceProvider SourceProvider { get; }

		public ShaderType Type { get; }

		protected override uint Allocate()
		{
			// The source is read anew on every allocation.
			return Gl.CompileShader(Type, SourceProvider.GetShaderSource());
		}

		protected override void Free(uint resource)
		{
			Gl.DeleteShader(resource);
		}
	}
}
