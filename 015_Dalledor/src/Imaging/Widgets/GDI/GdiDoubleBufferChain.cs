/*
 * Pairs two GDI buffer entries as front and back, and both draw their background with one brush
 * cache from a single GdiSharedResources. Flip swaps the roles of the two entries without copying
 * frames. Dispose releases both entries and then the shared resources, and does so only once.
 */
using System;
using Dalledor.Verify;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets.GDI;
internal sealed class GdiDoubleBufferChain : ImageDataDisplayWidget.IBufferChain, IDisposable
{
	private GdiSharedResources SharedResources { get; }

	public ImageDataDisplayWidget.IBufferEntry Back { get; private set; }

	public ImageDataDisplayWidget.IBufferEntry Front { get; private set; }

	public bool IsDisposed { get; private set; }

	public GdiDoubleBufferChain(GdiPlusRenderContext context)
	{
		Verify.Argument.IsNotNull(context, "context");
		SharedResources = new GdiSharedResources();
		Front = new GdiBufferEntry(context, SharedResources);
		Back = new GdiBufferEntry(context, SharedResources);
	}

	public void Dispose()
	{
		if (!IsDisposed)
		{
			((IDisposable)Back).Dispose();
			((IDisposable)Front).Dispose();
			SharedResources.Dispose();
			IsDisposed = true;
		}
	}

	/// <summary>
	/// Only the references are exchanged; each entry keeps its own buffer and DC.
	/// </summary>
	public void Flip()
	{
		State.IsNotDisposed(this, IsDisposed);
		ImageDataDisplayWidget.IBufferEntry oldFront = Front;
		ImageDataDisplayWidget.IBufferEntry oldBack = Back;
		Back = oldFront;
		Front = oldBack;
	}
}
