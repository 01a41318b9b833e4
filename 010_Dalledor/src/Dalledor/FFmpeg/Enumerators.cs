/*
 * Implements MoveNext for the enumerators over FFmpeg's global registries and over one codec's
 * hardware configurations. Three walking styles appear. One passes an opaque void* state by
 * address. One feeds the previous item back in. One counts an index up. Each returns false when
 * the native call gives null or the none value. Of these, only the hardware device type enumerator
 * keeps a done flag, so what a further call after the end does is left to the native iterator.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

// The MoveNext of the enumerators over FFmpeg's native lists: each walks its list with the
// library's own iterator, keeping the iterator's position in the enumerator's fields.

public unsafe partial class BitStreamFiltersRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            // The state lives in a field of the struct, so it is copied to a local to take its
            // address and stored back after av_bsf_iterate advances it. A copy of the struct
            // continues from its own copied state.
            void* state = _state;
            _current = lib.avcodec.av_bsf_iterate(&state);
            _state = state;
            return _current != null;
        }
    }
}

public partial class CodecDescriptorsRepository {
    public partial struct Enumerator {
        public unsafe bool MoveNext() {
            // No state is kept: the previous descriptor is passed in, and passing null gives the
            // first one.
            _current = lib.avcodec.avcodec_descriptor_next(_current);
            return _current != null;
        }
    }
}

public sealed unsafe partial class CodecHardwareConfigurationsCollection {
    public partial struct Enumerator {
        public bool MoveNext() {
            // The index is a position in the codec's list of hardware configurations; null means
            // it is past the last one.
            var config = lib.avcodec.avcodec_get_hw_config(_codec, _index);
            if (config == null) {
                Current = null;
                return false;
            }

            // The index only advances on success, so after the end every further call asks for the
            // same index and returns false again.
            ++_index;
            Current = Library.CodecHardwareConfigurationsLookup.GetRequiredWrapper(config);
            return true;
        }
    }
}

public sealed unsafe partial class CodecParsersRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            void* state = _state;
            _current = lib.avcodec.av_parser_iterate(&state);
            _state = state;
            return _current != null;
        }
    }
}

public sealed unsafe partial class CodecsRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            void* state = _state;
            _current = lib.avcodec.av_codec_iterate(&state);
            _state = state;
            return _current != null;
        }
    }
}

public partial class FiltersRepository {
    public partial struct Enumerator {
        public unsafe bool MoveNext() {
            void* state = _state;
            _current = lib.avfilter.av_filter_iterate(&state);
            _state = state;
            return _current != null;
        }
    }
}

public sealed unsafe partial class InputFormatsRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            void* state = _state;
            _current = lib.avformat.av_demuxer_iterate(&state);
            _state = state;
            return _current != null;
        }
    }
}

public sealed partial class OutputFormatsRepository {
    public partial struct Enumerator {
        public unsafe bool MoveNext() {
            void* state = _state;
            _current = lib.avformat.av_muxer_iterate(&state);
            _state = state;
            return _current != null;
        }
    }
}

public sealed unsafe partial class PixelFormatDescriptorsRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            _current = lib.avutil.av_pix_fmt_desc_next(_current);
            return _current != null;
        }
    }
}

public partial class ProtocolsSequence {
    public unsafe partial struct Enumerator {
        public bool MoveNext() {
            void* state = _state;
            // The flag selects input (0) or output (1) protocols; the same state has to be passed
            // back each time to keep the position.
            var name = lib.avformat.avio_enum_protocols(&state, _output ? 1 : 0);
            _state = state;
            // A null name ends the walk and also clears Current.
            Current = name == null ? null : Utility.AsManagedString(name);
            return name != null;
        }
    }
}

public sealed unsafe partial class SupportedHardwareDeviceTypesSequence {
    public partial struct Enumerator {
        public bool MoveNext() {
            if (_completed)
                return false;

            // av_hwdevice_iterate_types gives the type after the one passed, starting after NONE,
            // and NONE again after the last one.
            Current = (HardwareDeviceType) lib.avutil.av_hwdevice_iterate_types((AVHWDeviceType) Current);
            // Without this flag a finished walk would pass None back in and start over at the
            // first type.
            _completed = Current == HardwareDeviceType.None;
            return !_completed;
        }
    }
}

public sealed unsafe partial class OutputDeviceTypesRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            // _getNext takes the previous item, null for the start, and gives the next one or null
            // at the end, which clears Current too.
            _current = _getNext(_current);
            Current = _current == null ? null : Repository.GetRequiredOutputDeviceType(_current);
            return _current != null;
        }
    }
}

public sealed unsafe partial class InputDeviceTypesRepository {
    public partial struct Enumerator {
        public bool MoveNext() {
            _current = _getNext(_current);
            Current = _current == null ? null : Repository.GetRequiredInputDeviceType(_current);
            return _current != null;
        }
    }
}
