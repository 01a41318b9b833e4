/*
 * Keeps one RenderResources per OpenGL render context, registered in that context's resource
 * registry under a fixed key. Fetch returns the registered instance, or else allocates and
 * registers one. For the allocation it makes the widget's context current when it is not already,
 * and restores the previous context afterwards.
 */
using System;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class SharedRenderResources : Resource<RenderResources>
{
	private const string Key = "ImageDataDisplayWidget.SharedRenderResources";

	private static Resource<RenderResources> Allocate(OpenGLRenderContext context)
	{
		SharedRenderResources sharedResource = new SharedRenderResources();
		// If the registry hands back a different instance than the new one, the new one is
		// disposed and the returned one is used.
		Resource<RenderResources> resource = context.RenderContext.Resources.RegisterResource<RenderResources>(Key, sharedResource);
		if ((object)resource != sharedResource)
		{
			sharedResource.Dispose();
		}
		if ((object)resource == null)
		{
			throw new Exception("Failed to allocate ImageDataDisplayWidget.SharedRenderResources.");
		}
		return resource;
	}

	public static Resource<RenderResources> Fetch(OpenGLRenderContext context)
	{
		Resource<RenderResources> langResources = context.RenderContext.Resources.GetResource<RenderResources>(Key);
		if ((object)langResources == null)
		{
			Dalledor.OpenGL.RenderContext currentContext = Dalledor.OpenGL.RenderContext.Current ?? Dalledor.OpenGL.RenderContext.Null;
			// Allocation needs the widget's context to be current; the context is switched only
			// when it is not already current.
			if ((object)currentContext == context.RenderContext)
			{
				langResources = Allocate(context);
			}
			else
			{
				// The current DC is saved so the previous context is made current again even if
				// the allocation throws.
				IntPtr currentDC = Dalledor.OpenGL.RenderContext.CurrentDC;
				context.RenderContext.MakeCurrent(context.DeviceContext);
				try
				{
					langResources = Allocate(context);
				}
				finally
				{
					currentContext.MakeCurrent(currentDC);
				}
			}
		}
		return langResources;
	}

	public SharedRenderResources()
	{
		base.Allocation = ResourceAllocation.Share;
	}

	protected override RenderResources Allocate()
	{
		return new RenderResources();
	}

	protected override void Free(RenderResources resource)
	{
		resource.Dispose();
	}
}
