using System;
using System.Collections.Generic;
using Dalledor.Framework;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// The resources of one render context, by name; disposed with the context.
	/// </summary>
	public sealed class ResourceContainer : IDisposable
	{
		readonly Dictionary<string, IDisposable> _resources = new Dictionary<string, IDisposable>(StringComparer.Ordinal);

		/// <summary>
		/// Registers <paramref name="resource"/> under <paramref name="name"/> and returns it; when the
		/// name is taken, the one registered first is returned and <paramref name="resource"/> is not
		/// kept (null if that one holds another type).
		/// </summary>
		public Resource<T> RegisterResource<T>(string name, Resource<T> resource)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
			Verify.Argument.IsNotNull(resource, nameof(resource));

			lock (_resources)
			{
				Verify.State.IsNotDisposed(this, IsDisposed);

				if (_resources.TryGetValue(name, out var registered))
				{
					return registered as Resource<T>;
				}

				_resources.Add(name, resource);
				return resource;
			}
		}

		/// <summary>
		/// The resource registered under <paramref name="name"/>, or null.
		/// </summary>
		public Resource<T> GetResource<T>(string name)
		{
			lock (_resources)
			{
				return _resources.TryGetValue(name, out var registered) ? registered as Resource<T> : null;
			}
		}

		/// <summary>
		/// Makes <paramref name="reference"/> hold the value of the resource registered under
		/// <paramref name="name"/>; false, and the reference untouched, when there is none.
		/// </summary>
		public bool TryGetResource<T>(string name, Reference<T> reference)
		{
			Verify.Argument.IsNotNull(reference, nameof(reference));

			var resource = GetResource<T>(name);
			if (resource == null)
			{
				return false;
			}

			reference.ReferenceValue(resource);
			return true;
		}

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IDisposable[] resources;
			lock (_resources)
			{
				if (IsDisposed)
				{
					return;
				}

				IsDisposed = true;
				resources = new IDisposable[_resources.Count];
				_resources.Values.CopyTo(resources, 0);
				_resources.Clear();
			}

			foreach (var resource in resources)
			{
				resource.Dispose();
			}
		}
	}
}
