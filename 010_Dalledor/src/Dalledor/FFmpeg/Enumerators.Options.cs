/*
 * Each MoveNext asks FFmpeg for the item after the current one, passing back the current pointer
 * or the saved iterator state. A null answer sets a done flag, so later calls return false without
 * calling FFmpeg again.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

// The MoveNext of the enumerators over options and child objects (av_opt_next,
// av_opt_child_next, av_opt_child_class_iterate).

public sealed unsafe partial class ChildObjects {
	public partial struct Enumerator {
		public bool MoveNext() {
			if (_done)
				return false;

			_current = lib.avutil.av_opt_child_next(_objects.SafeGetPointer(), _current);
			_done = _current == null;
			return !_done;
		}
	}
}

public unsafe partial class Class {
	public sealed unsafe partial class ClassChildren {
		public partial struct Enumerator {
			public bool MoveNext() {
				if (_done)
					return false;

				// The opaque state is copied to a local so its address can be passed, then stored
				// back for the next call.
				void* state = _state;
				_current = lib.avutil.av_opt_child_class_iterate(_parent, &state);
				_state = state;
				_done = _current == null;
				return !_done;
			}
		}
	}

	public sealed unsafe partial class ClassOptions {
		public partial struct Enumerator {
			public bool MoveNext() {
				if (_done)
					return false;

				// av_opt_next takes an object whose first field is its class.
				AVClass* @class = _class;
				// A null class has no options, so the walk ends on the first call.
				_current = @class == null ? null : lib.avutil.av_opt_next(&@class, _current);
				_done = _current == null;
				return !_done;
			}
		}
	}
}

public sealed unsafe partial class ObjectOptions {
	public partial struct Enumerator {
		public bool MoveNext() {
			if (!_notDone)
				return false;

			_current = lib.avutil.av_opt_next(_sequence.UnsafeGetPointer(), _current);
			// Once this flag turns false, the check at the top returns before av_opt_next is
			// called again.
			_notDone = _current != null;
			return _notDone;
		}
	}
}
