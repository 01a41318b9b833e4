using System;
using System.Collections.Generic;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// A program linked from shader resources; it holds its shaders while it exists.
	/// </summary>
	[CLSCompliant(false)]
	public class ProgramResource : Resource<uint>
	{
		readonly ShaderResource[] _shaders;
		// The holds on the shaders of the one program allocated at a time.
		ResourceReference<uint>[] _shaderReferences;

		public ProgramResource(params ShaderResource[] shaders)
		{
			Verify.Argument.IsNotNull(shaders, nameof(shaders));

			_shaders = shaders;
		}

		protected override uint Allocate()
		{
			var references = new List<ResourceReference<uint>>(_shaders.Length);
			try
			{
				var names = new uint[_shaders.Length];
				for (var i = 0; i < _shaders.Length; i++)
				{
					var reference = _shaders[i].GetReference();
					references.Add(reference);
					names[i] = reference.Value;
				}

				var program = Gl.LinkProgram(names);
				_shaderReferences = references.ToArray();
				return program;
			}
			catch
			{
				foreach (var reference in references)
				{
					reference.Dispose();
				}

				throw;
			}
		}

		protected override void Free(uint resource)
		{
			Gl.DeleteProgram(resource);

			var references = _shaderReferences;
			_shaderReferences = null;
			foreach (var reference in references ?? new ResourceReference<uint>[0])
			{
				reference.Dispose();
			}
		}
	}
}
