/*
 * Describes the shader programs used to draw images. One quad vertex shader is shared by every
 * program and paired with a fragment shader for each pixel layout, loaded from embedded assembly
 * resources. Each program is also given the names of the samplers its fragment shader reads.
 */
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class ShaderLibrary
{
	private static IShaderSourceProvider GetShaderSourceProvider(string name)
	{
		// A resource name is this namespace prefix plus the file name, so each shader file must be
		// embedded under that path.
		return new AssemblyResourceShaderSourceProvider(typeof(ShaderLibrary).Assembly, "Dalledor.Imaging.Widgets.OpenGL.shaders." + name);
	}

	public ShaderLibrary()
	{
		// This shader is created once and passed to every program, so all five link the same
		// vertex shader.
		ShaderResource vertexShader = new ShaderResource(GetShaderSourceProvider("quad.v.shader"), ShaderType.VertexShader)
		{
			Allocation = ResourceAllocation.Demand
		};
		RGBRenderProgram = GetProgram(vertexShader, "rgb.f.shader", new string[1] { "rgb_tex" });
		PlanarYUVRenderProgram = GetProgram(vertexShader, "yuv.planar.f.shader", new string[3] { "y_tex", "u_tex", "v_tex" });
		GrayscaleRenderProgram = GetProgram(vertexShader, "grayscale.f.shader", new string[1] { "y_tex" });
		NV12RenderProgram = GetProgram(vertexShader, "nv12.f.shader", new string[2] { "y_tex", "uv_tex" });
		NV21RenderProgram = GetProgram(vertexShader, "nv21.f.shader", new string[2] { "y_tex", "vu_tex" });
	}

	/// <summary>
	/// Each call creates a new fragment shader and program; only the vertex shader is shared.
	/// </summary>
	private static ImageRenderProgramResource GetProgram(ShaderResource vertexShader, string fragmentShaderName, string[] samplers)
	{
		ShaderResource fragmentShader = new ShaderResource(GetShaderSourceProvider(fragmentShaderName), ShaderType.FragmentShader);
		ProgramResource program = new ProgramResource(vertexShader, fragmentShader);
		return new ImageRenderProgramResource(program, samplers)
		{
			Allocation = ResourceAllocation.Demand
		};
	}

	public ImageRenderProgramResource RGBRenderProgram { get; }

	public ImageRenderProgramResource PlanarYUVRenderProgram { get; }

	public ImageRenderProgramResource GrayscaleRenderProgram { get; }

	public ImageRenderProgramResource NV12RenderProgram { get; }

	public ImageRenderProgramResource NV21RenderProgram { get; }
}
