/*
 * Wraps a native AVClass, FFmpeg's descriptor for an option-enabled type, with two nested
 * enumerable views for its child classes and declared options. Name and Version are captured at
 * construction, while Category reads the native field on each access. Child and option pointers
 * become managed wrappers through the library-wide ClassesLookup and OptionsLookup, so the
 * enumerators hold only native cursors and a done flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FFmpeg;

namespace Dalledor.FFmpeg;

public unsafe partial class Class {
	private readonly AVClass* _class;

	/// <summary>
	/// The native version is a packed integer, which FFmpegVersion wraps for comparison and
	/// conversion.
	/// </summary>
	private static Version GetVersion(AVClass* @class) {
		FFmpegVersion version = new((uint) @class->version);

		// When the class reports the same version as lib.avutil.Version, the version of the avutil
		// module actually loaded is returned instead of the decoded packed number.
		if (version == lib.avutil.Version)
			return Library.LoadedModules.avutil.Version;
		return version.ToVersion();
	}

	internal Class(AVClass* @class) {
		_class = @class;

		Name = Utility.AsManagedString(@class->class_name);
		Children = new(@class);
		Options = new(@class);
		Version = GetVersion(@class);
	}

	internal AVClass* Pointer
		=> _class;

	public string Name { get; }
	public ClassCategory Category
		=> (ClassCategory) _class->category;
	public Version Version { get; }
	public ClassChildren Children { get; }
	public ClassOptions Options { get; }

	public override string ToString()
		=> Name;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed unsafe partial class ClassChildren : IEnumerable<Class> {
		private readonly AVClass* _parent;

		internal ClassChildren(AVClass* parent) {
			_parent = parent;
		}

		public Enumerator GetEnumerator()
			=> new(_parent);

		IEnumerator<Class> IEnumerable<Class>.GetEnumerator()
			=> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();

		public partial struct Enumerator : IEnumerator<Class> {
			private readonly AVClass* _parent;
			private AVClass* _current;
			/// <summary>
			/// Opaque cursor for native child-class iteration; Reset sets it back to null together
			/// with _current to start over.
			/// </summary>
			private void* _state;
			private bool _done;

			internal Enumerator(AVClass* parent) {
				_parent = parent;
				_current = null;
				_state = null;
				_done = false;
			}

			public Class Current
				=> Library.ClassesLookup.GetRequiredWrapper(_current);
			object IEnumerator.Current => Current;

			public void Reset() {
				_current = null;
				_done = false;
				_state = null;
			}

			public void Dispose() { }
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed unsafe partial class ClassOptions : IEnumerable<Option> {
		private readonly AVClass* _class;

		internal ClassOptions(AVClass* @class) {
			_class = @class;
		}

		public Enumerator GetEnumerator()
			=> new(_class);
		IEnumerator<Option> IEnumerable<Option>.GetEnumerator()
			=> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();

		public partial struct Enumerator : IEnumerator<Option> {
			private readonly AVClass* _class;
			private AVOption* _current;
			private bool _done;

			internal Enumerator(AVClass* @class) {
				_class = @class;
				_current = null;
				_done = false;
			}

			/// <summary>
			/// GetRequiredWrapper is used, so every option pointer reached must resolve to a
			/// wrapper.
			/// </summary>
			public Option Current => Library.OptionsLookup.GetRequiredWrapper(_current);
			object IEnumerator.Current => Current;

			public void Reset() {
				_current = null;
				_done = false;
			}
			public void Dispose() { }
		}
	}
}
