/*
 * Enumerates the child objects of a native options-bearing object and presents each as an
 * IOptionsContainer. Pointers are read lazily from IPointerProvider instances. When the provider
 * differs from a separate root, a released root (zero pointer) makes the children unreachable as
 * well. Represent first asks the optional instance lookup for an existing wrapper, and otherwise
 * creates an OptionsContainer tied to the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed unsafe partial class ChildObjects : IEnumerable<IOptionsContainer> {
	private readonly IPointerProvider _root;
	private readonly IPointerProvider _pointerProvider;
	private readonly InstanceLookupDelegate? _instanceLookup;

	internal ChildObjects(IPointerProvider pointerProvider, InstanceLookupDelegate? instanceLookup = null) {
		_root = pointerProvider;
		_pointerProvider = pointerProvider;
		_instanceLookup = instanceLookup;
	}
	/// <summary>
	/// This form sets no instance lookup, so Represent always builds a new OptionsContainer.
	/// </summary>
	internal ChildObjects(IPointerProvider root, IPointerProvider pointerProvider) {
		_root = root;
		_pointerProvider = pointerProvider;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void* UnsafeGetPointer() {
		// Only the two-provider form checks the root. In the single-provider form, root and
		// provider are the same object, so its own pointer is returned as is.
		if (!ReferenceEquals(_root, _pointerProvider) && (nint) _root.Pointer == 0)
			return null;
		return _pointerProvider.Pointer;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void* SafeGetPointer() {
		void* pointer = UnsafeGetPointer();

		if ((nint) pointer == 0)
			throw new InvalidOperationException("Options owner was released.");

		return pointer;
	}

	/// <summary>
	/// Without a lookup, or when the lookup returns null, each call creates a new container, so two
	/// reads of Current are not the same instance.
	/// </summary>
	private IOptionsContainer Represent(void* @object) {
		if (_instanceLookup is not null) {
			IOptionsContainer?	instance = _instanceLookup(@object);
			if (instance is not null)
				return instance;
		}

		return new OptionsContainer(_root, @object);
	}

	public Enumerator GetEnumerator()
		=> new(this);
	IEnumerator<IOptionsContainer> IEnumerable<IOptionsContainer>.GetEnumerator()
		=> GetEnumerator();
	IEnumerator IEnumerable.GetEnumerator()
		=> GetEnumerator();

	public partial struct Enumerator : IEnumerator<IOptionsContainer> {
		private readonly ChildObjects _objects;
		private void* _current;
		private bool _done;

		internal Enumerator(ChildObjects objects) {
			_objects = objects;
			_current = default;
			// Reads the object's first pointer-sized field, which for FFmpeg option-enabled
			// objects is the AVClass pointer; zero means there are no children. The owner must
			// still be live when enumeration starts.
			_done = *(nint*) objects.UnsafeGetPointer() == 0;
		}

		public IOptionsContainer Current
			=> _objects.Represent(_current);
		object IEnumerator.Current => Current;

		/// <summary>
		/// Verify.State.IsNotDisposed is given whether _objects is null, so Reset throws on a
		/// default-constructed enumerator.
		/// </summary>
		public void Reset() {
			Verify.State.IsNotDisposed(this, _objects is null);
			_current = default;
			_done = false;
		}
		public void Dispose() { }
	}
}
