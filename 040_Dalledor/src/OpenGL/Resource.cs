using System;
using Dalledor.Framework;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// An OpenGL object (or a set of them) allocated for its holders, counted by reference. Allocate
	/// and Free run on the caller's thread, with the owning render context current.
	/// </summary>
	public abstract class Resource<T> : IValueSource<T>, IDisposable
	{
		readonly object _syncRoot = new object();
		int _referenceCount;
		bool _allocated;
		T _value;

		public ResourceAllocation Allocation { get; set; } = ResourceAllocation.Demand;

		public bool IsDisposed { get; private set; }

		public ResourceReference<T> GetReference()
		{
			return new ResourceReference<T>(this);
		}

		/// <summary>
		/// Adds a holder, allocating the value first when there is none.
		/// </summary>
		public T AddReference()
		{
			lock (_syncRoot)
			{
				Verify.State.IsNotDisposed(this, IsDisposed);

				if (!_allocated)
				{
					// Counted only once Allocate succeeds, so a throwing Allocate leaves nothing held.
					_value = Allocate();
					_allocated = true;
				}

				++_referenceCount;
				return _value;
			}
		}

		/// <summary>
		/// Drops a holder; with <see cref="ResourceAllocation.Demand"/> the last one frees the value.
		/// </summary>
		public void Release()
		{
			lock (_syncRoot)
			{
				Verify.State.IsTrue(_referenceCount > 0, "Resource is not referenced.");

				if (--_referenceCount == 0 && _allocated && Allocation == ResourceAllocation.Demand)
				{
					FreeValue();
				}
			}
		}

		void FreeValue()
		{
			var value = _value;
			_value = default(T);
			_allocated = false;
			Free(value);
		}

		protected abstract T Allocate();

		protected abstract void Free(T resource);

		/// <summary>
		/// Frees the value whatever holds it: the resource goes with its render context.
		/// </summary>
		public void Dispose()
		{
			lock (_syncRoot)
			{
				if (IsDisposed)
				{
					return;
				}

				IsDisposed = true;
				if (_allocated)
				{
					FreeValue();
				}
			}
		}
	}
}
