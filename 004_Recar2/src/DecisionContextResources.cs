/*
 * Owns the image, plate image, decision and linked frame references behind one DecisionContext;
 * Allocate hands out whatever SetContext last stored, so SetContext must come first, and Free
 * disposes all held references through Release.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using Recar2.Algorithms;

namespace Recar2
{
	internal sealed class DecisionContextResources : ThreadSafeValueSource<DecisionContext>
	{
		public Reference<ImageData> ImageData { get; } = new Reference<ImageData>();
		public Reference<ImageData> PlateImageData { get; } = new Reference<ImageData>();
		public Reference<Decision> Decision { get; } = new Reference<Decision>();

		public Reference<Recar2.Core.LinkedVideoFrame>[] LinkedVideoFrames { get; set; }

		private DecisionContext _context;

		public void SetContext(DecisionContext context) => _context = context;

		protected override DecisionContext Allocate() => _context;

		protected override void Free(DecisionContext value) => Release();

		public void Release()
		{
			// The frames array may be unset and its entries null; both cases are skipped.
			if (LinkedVideoFrames != null)
			{
				for (int i = 0; i < LinkedVideoFrames.Length; i++)
				{
					var f = LinkedVideoFrames[i];
					f?.Dispose();
				}
			}
		
			Decision.Dispose();
			ImageData.Dispose();
			PlateImageData.Dispose();
		}
	}
}
