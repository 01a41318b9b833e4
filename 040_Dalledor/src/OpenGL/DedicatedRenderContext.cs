/*
 * Supplies render contexts by giving each reference passed to Create a fresh value source, which
 * builds its context from the factory and disposes it when freed.
 */
using Dalledor.Framework;

namespace Dalledor.OpenGL
{
	public class DedicatedRenderContext : IRenderContextProvider
	{
		public DedicatedRenderContext(IRenderContextFactory renderContextFactory)
		{
			Verify.Argument.IsNotNull(renderContextFactory, nameof(renderContextFactory));

			RenderContextFactory = renderContextFactory;
		}

		IRenderContextFactory RenderContextFactory
		{
			get;
		}

		public void Create(Reference<RenderContext> reference)
		{
			Verify.Argument.IsNotNull(reference, nameof(reference));
			// A disposed reference is rejected before any value source is attached to it.
			Verify.Argument.IsFalse(reference.IsDisposed, nameof(reference), "Specified reference is disposed.");

			reference.ReferenceValue(new RenderContextValueSource(RenderContextFactory));
		}

		sealed class RenderContextValueSource : ThreadSafeValueSource<RenderContext>
		{
			public RenderContextValueSource(IRenderContextFactory renderContextFactory)
			{
				RenderContextFactory = renderContextFactory;
			}

			IRenderContextFactory RenderContextFactory
			{
				get;
			}

			/// <summary>
			/// Allocate and Free are overrides for ThreadSafeValueSource; here they only forward to
			/// the factory and to Dispose.
			/// </summary>
			protected override RenderContext Allocate()
			{
				return RenderContextFactory.Create();
			}

			protected override void Free(RenderContext value)
			{
				value.Dispose();
			}
		}
	}
}
