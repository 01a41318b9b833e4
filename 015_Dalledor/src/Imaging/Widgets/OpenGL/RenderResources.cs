/*
 * Builds one OpenGL render program for each supported layout (RGB, planar YUV, grayscale, NV12 and
 * NV21) from a ShaderLibrary, and all of them draw through a single vertex array.
 */
using System;
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class RenderResources : IDisposable
{
	public ShaderLibrary ShaderLibrary { get; }

	public OpenGLRenderProgram RGBRenderProgram { get; }

	public OpenGLRenderProgram PlanarYUVRenderProgram { get; }

	public OpenGLRenderProgram GrayscaleRenderProgram { get; }

	public OpenGLRenderProgram NV12RenderProgram { get; }

	public OpenGLRenderProgram NV21RenderProgram { get; }

	public RenderResources()
	{
		ShaderLibrary = new ShaderLibrary();
		// One vertex array is shared by all five programs and, like them, is allocated on demand.
		VertexArrayResource vertexArray = new VertexArrayResource
		{
			Allocation = ResourceAllocation.Demand
		};
		RGBRenderProgram = new OpenGLRenderProgram(ShaderLibrary.RGBRenderProgram, vertexArray);
		PlanarYUVRenderProgram = new OpenGLRenderProgram(ShaderLibrary.PlanarYUVRenderProgram, vertexArray);
		GrayscaleRenderProgram = new OpenGLRenderProgram(ShaderLibrary.GrayscaleRenderProgram, vertexArray);
		NV12RenderProgram = new OpenGLRenderProgram(ShaderLibrary.NV12RenderProgram, vertexArray);
		NV21RenderProgram = new OpenGLRenderProgram(ShaderLibrary.NV21RenderProgram, vertexArray);
	}

	public void Dispose()
	{
	}
}
