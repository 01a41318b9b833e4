using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Verify;
using Recar2.Models;

namespace Recar2.IXRINO
{
	/// <summary>
	/// This object holds all context instances.
	/// It's not thread safe!
	/// </summary>
	internal sealed class RecogZoneContextsCache : IDisposable
	{
		/// <summary>
		/// Holds one context per model, created on first request and kept until disposal.
		/// </summary>
		private readonly Dictionary<Model, RecogZoneContext> _contexts;
		/// <summary>
		/// This one matrix backs the zone of every context, so only the most recently prepared
		/// context holds valid zone pixels.
		/// </summary>
		private readonly Matrix _processZoneCache;

		public RecogZoneContextsCache()
		{
			_contexts = new Dictionary<Model, RecogZoneContext>();
			_processZoneCache = new Matrix();
		}

		/// <summary>
		/// Returns context for specified model.
		/// </summary>
		/// <param name="model">Recognizing model.</param>
		/// <returns>Requested context instance.</returns>
		public RecogZoneContext GetContextFor(Model model)
		{
			Argument.IsNotNull(model, nameof(model));
			// Throws after Dispose.
			State.IsNotDisposed(this, IsDisposed);
			RecogZoneContext context;
			if (!_contexts.TryGetValue(model, out context))
			{
				context = new RecogZoneContext(model, _processZoneCache);
				_contexts.Add(model, context);
			}
			return context;
		}

		#region IDisposable

		public Boolean IsDisposed { get; private set; }

		/// <summary>
		/// Disposes each context once. The shared matrix is left as is.
		/// </summary>
		public void Dispose()
		{
			if (!IsDisposed)
			{
				foreach (var context in _contexts.Values)
				{
					context.Dispose();
				}
				_contexts.Clear();
				IsDisposed = true;
			}
		}

		#endregion
	}
}
