using Dalledor.Framework;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// Makes new render contexts.
	/// </summary>
	public interface IRenderContextFactory
	{
		RenderContext Create();
	}

	/// <summary>
	/// Binds a reference to a render context (see <see cref="SharedRenderContext"/> and
	/// <see cref="DedicatedRenderContext"/>).
	/// </summary>
	public interface IRenderContextProvider
	{
		void Create(Reference<RenderContext> reference);
	}

	/// <summary>
	/// Gives every reference the same render context: made by the factory for the first reference,
	/// disposed when the last one is released (and made anew for the next).
	/// </summary>
	public class SharedRenderContext : IRenderContextProvider
	{
		readonly RenderContextValueSource _valueSource;

		public SharedRenderContext(IRenderContextFactory renderContextFactory)
		{
			Verify.Argument.IsNotNull(renderContextFactory, nameof(renderContextFactory));

			_valueSource = new RenderContextValueSource(renderContextFactory);
		}

		public void Create(Reference<RenderContext> reference)
		{
			Verify.Argument.IsNotNull(reference, nameof(reference));
			Verify.Argument.IsFalse(reference.IsDisposed, nameof(reference), "Specified reference is disposed.");

			reference.ReferenceValue(_valueSource);
		}

		sealed class RenderContextValueSource : ThreadSafeValueSource<RenderContext>
		{
			readonly IRenderContextFactory _factory;

			public RenderContextValueSource(IRenderContextFactory factory)
			{
				_factory = factory;
			}

			protected override RenderContext Allocate()
			{
				return _factory.Create();
			}

			protected override void Free(RenderContext value)
			{
				value.Dispose();
			}
		}
	}
}
