/*
 * Runs allocation and release of shared widget resources with the widget's OpenGL context current.
 * If another context is current, it is saved with its device context, the widget's context is
 * switched in, the core step runs, and a finally block restores the previous pair; otherwise the
 * core step runs directly.
 */
using System;
using Dalledor.OpenGL;

namespace Dalledor.Widgets
{
	/// <summary>
	/// Manages OpenGL resources like textures, buffer objects, and program informations for
	/// multiple instances of the same <see cref="Widget"/> type.
	/// </summary>
	public class OpenGLWidgetResourcesBase : WidgetResources<OpenGLRenderContext>
	{
		protected sealed override void Allocate(OpenGLRenderContext renderContext)
		{
			RenderContext context = renderContext.RenderContext;
			if (RenderContext.Current != context)
			{
				// When nothing is current, the Null context stands in so the finally block still
				// has a context to restore.
				RenderContext currentContext = RenderContext.Current ?? RenderContext.Null;
				IntPtr currentDC = RenderContext.CurrentDC;
				context.MakeCurrent(renderContext.DeviceContext);
				try
				{
					AllocateCore(renderContext);
				}
				finally
				{
					currentContext.MakeCurrent(currentDC);
				}
			}
			else
			{
				AllocateCore(renderContext);
			}

		}

		protected sealed override void Free(OpenGLRenderContext renderContext)
		{
			RenderContext context = renderContext.RenderContext;
			if (RenderContext.Current != context)
			{
				RenderContext currentContext = RenderContext.Current ?? RenderContext.Null;
				IntPtr currentDC = RenderContext.CurrentDC;
				// Freeing goes ahead even when the device context can no longer be bound, falling
				// back to a zero handle.
				if (!context.TryMakeCurrent(renderContext.DeviceContext))
				{
					context.MakeCurrent(IntPtr.Zero);
				}
				try
				{
					FreeCore(renderContext);
				}
				finally
				{
					currentContext.MakeCurrent(currentDC);
				}
			}
			else
			{
				FreeCore(renderContext);
			}
		}

		/// <summary>
		/// Overrides run with the widget's context current; both defaults do nothing.
		/// </summary>
		protected virtual void AllocateCore(OpenGLRenderContext renderContext) { }
		protected virtual void FreeCore(OpenGLRenderContext renderContext) { }
	}
}
