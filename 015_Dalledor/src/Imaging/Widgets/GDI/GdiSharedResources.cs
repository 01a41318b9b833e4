/*
 * Owns the background brush cache that buffer entries share, and frees it on Dispose.
 */
using System;

namespace Dalledor.Imaging.Widgets.GDI;
internal sealed class GdiSharedResources : IDisposable
{
	public CachedBrush BackgroundBrush { get; } = new CachedBrush();


	public void Dispose()
	{
		BackgroundBrush.Dispose();
	}
}
