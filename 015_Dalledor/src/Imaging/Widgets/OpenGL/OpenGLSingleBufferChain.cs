/*
 * Uses one OpenGL buffer entry as both front and back, built over render resources fetched or
 * created for the given context.
 */
using System;
using Dalledor.Framework;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class OpenGLSingleBufferChain : ImageDataDisplayWidget.IBufferChain, IDisposable
{
	public OpenGLSingleBufferChain(ImageDataDisplayWidget widget, OpenGLRenderContext context)
	{
		Verify.Argument.IsNotNull(widget, "widget");
		Verify.Argument.IsNotNull(context, "context");
		Resource<RenderResources> langResources = SharedRenderResources.Fetch(context);
		Back = new OpenGLBufferEntry(widget, context, langResources);
		Front = Back;
	}

	public ImageDataDisplayWidget.IBufferEntry Back { get; private set; }

	public ImageDataDisplayWidget.IBufferEntry Front { get; private set; }

	/// <summary>
	/// Front and Back are the same entry, so there is nothing to swap.
	/// </summary>
	public void Flip()
	{
	}

	public void Dispose()
	{
		// Disposal runs under the entry's SyncRoot, so it waits for any other holder of that lock
		// to finish with the entry.
		lock (Back.SyncRoot)
		{
			(Back as IDisposable)?.Dispose();
		}
	}
}
