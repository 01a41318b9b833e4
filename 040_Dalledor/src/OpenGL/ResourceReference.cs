using System;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// One hold on the value of a <see cref="Resource{T}"/>; disposing it releases the hold once.
	/// </summary>
	public sealed class ResourceReference<T> : IDisposable
	{
		readonly Resource<T> _resource;
		readonly T _value;

		internal ResourceReference(Resource<T> resource)
		{
			Verify.Argument.IsNotNull(resource, nameof(resource));

			_value = resource.AddReference();
			_resource = resource;
		}

		public T Value
		{
			get
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				return _value;
			}
		}

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			if (!IsDisposed)
			{
				IsDisposed = true;
				_resource.Release();
			}
		}
	}
}
