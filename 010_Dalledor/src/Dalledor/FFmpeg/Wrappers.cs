/*
 * Bridges FFmpeg's native logging and metadata dictionaries to managed code. LogCallbackWrapper
 * keeps one managed log callback, of either the plain or the extended kind, and forwards native
 * log calls to it. Each IDictionaryPointer class wraps either the metadata field of one native
 * struct (chapter, program, stream, frame, frame side data, format context) or a standalone
 * dictionary. This gives a get/set slot, so a dictionary allocated or replaced by native code can
 * be written back where it lives. NativeDictionary reads, searches and edits entries through that
 * slot, decoding values as UTF-8, and skips finalization when created without ownsPointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

internal static unsafe partial class LogCallbackWrapper
{
    /// <summary>
    /// Holding the delegates in static readonly fields keeps them reachable for the life of the
    /// process, which a delegate handed to native code needs.
    /// </summary>
    private static readonly avutil.log_callback _nativeCallback = NativeLogCallback;
    private static readonly avutil.log_callback _nativeCallbackEx = NativeLogCallbackEx;

    private static LogCallback? Callback { get; set; }
    private static LogCallbackEx? CallbackEx { get; set; }

    /// <summary>
    /// Re-registering the same plain callback while no extended one is set does nothing. Otherwise
    /// the plain callback replaces any extended one and SetupCore reapplies the native hook.
    /// Passing null when nothing is set also returns early.
    /// </summary>
    public static void Setup(LogCallback callback)
    {
        if (Callback == callback && CallbackEx == null)
        {
            return;
        }

        Callback = callback;
        CallbackEx = null;

        SetupCore();
    }

    /// <summary>
    /// Mirror of the plain overload: installing an extended callback clears the plain one.
    /// </summary>
    public static void Setup(LogCallbackEx callback)
    {
        if (CallbackEx == callback && Callback == null)
        {
            return;
        }

        CallbackEx = callback;
        Callback = null;

        SetupCore();
    }

    /// <summary>
    /// Packs the raw native arguments into a LogContext for the extended callback; when none is
    /// set, the message is dropped.
    /// </summary>
    private static void NativeLogCallbackEx(void* avcl, int level, sbyte* fmt, sbyte* vl)
    {
        CallbackEx?.Invoke(new LogContext(avcl, level, fmt, vl));
    }
}

/// <summary>
/// Views the metadata field of an AVChapter; the chapter pointer isn't checked for null, so it must
/// stay valid for as long as this object is used.
/// </summary>
internal sealed unsafe class ChapterMetadataPointer : IDictionaryPointer
{
    private readonly AVChapter* _chapter;

    public ChapterMetadataPointer(AVChapter* chapter)
    {
        _chapter = chapter;
    }

    public AVDictionary* Pointer
    {
        get => _chapter->metadata;
        // Writes go straight into the chapter struct, so a replaced dictionary stays attached to
        // it; read-only instances throw instead.
        set
        {
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            _chapter->metadata = value;
        }
    }

    public bool IsReadOnly { get; set; }
}

/// <summary>
/// Holds a dictionary pointer of its own rather than a field of a native struct; the parameterless
/// constructor starts at null, which FFmpeg treats as an empty dictionary.
/// </summary>
internal sealed unsafe class DictionaryPointer : IDictionaryPointer
{
    private AVDictionary* _pointer;

    /// <summary>
    /// The ForMetadataOf overloads pick the slot type from the struct passed in, and each returned
    /// slot starts writable because IsReadOnly defaults to false.
    /// </summary>
    internal static IDictionaryPointer ForMetadataOf(AVProgram* program) => new ProgramMetadataPointer(program);

    internal static IDictionaryPointer ForMetadataOf(AVStream* stream) => new StreamMetadataPointer(stream);

    internal static IDictionaryPointer ForMetadataOf(AVChapter* chapter) => new ChapterMetadataPointer(chapter);

    internal static IDictionaryPointer ForMetadataOf(AVFrameSideData* frameSideData) =>
        new FrameSideDataMetadataPointer(frameSideData);

    internal static IDictionaryPointer ForMetadataOf(AVFormatContext* formatContext) =>
        new FormatContextMetadataPointer(formatContext);

    public DictionaryPointer()
    {
    }

    public DictionaryPointer(AVDictionary* pointer)
    {
        _pointer = pointer;
    }

    public AVDictionary* Pointer
    {
        get => _pointer;
        set
        {
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            _pointer = value;
        }
    }

    public bool IsReadOnly { get; set; }
}

/// <summary>
/// Format context metadata slot, with the same read-only rule on writes.
/// </summary>
internal sealed unsafe class FormatContextMetadataPointer : IDictionaryPointer
{
    private readonly AVFormatContext* _context;

    public FormatContextMetadataPointer(AVFormatContext* context)
    {
        _context = context;
    }

    public AVDictionary* Pointer
    {
        get => _context->metadata;
        set
        {
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            _context->metadata = value;
        }
    }

    public bool IsReadOnly { get; set; }
}

/// <summary>
/// Frame metadata is always writable: IsReadOnly is fixed at false and the setter does no check.
/// </summary>
internal sealed unsafe class FrameMetadataPointer : IDictionaryPointer
{
    private readonly AVFrame* _frame;

    internal FrameMetadataPointer(AVFrame* frame)
    {
        _frame = frame;
    }

    public AVDictionary* Pointer
    {
        get => _frame->metadata;
        set => _frame->metadata = value;
    }

    public bool IsReadOnly => false;
}

/// <summary>
/// Same pattern for the metadata attached to one frame side data entry.
/// </summary>
internal sealed unsafe class FrameSideDataMetadataPointer : IDictionaryPointer
{
    private readonly AVFrameSideData* _sideData;

    public FrameSideDataMetadataPointer(AVFrameSideData* sideData)
    {
        _sideData = sideData;
    }

    public AVDictionary* Pointer
    {
        get => _sideData->metadata;
        set
        {
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            _sideData->metadata = value;
        }
    }

    public bool IsReadOnly { get; set; }
}

public partial class NativeDictionary :
    DisposableBase,
    IReadOnlyDictionary<string, string>,
    ICloneable
{
    /// <summary>
    /// The slot where the dictionary pointer lives; all reads and writes go through it, so the
    /// owning struct stays in sync.
    /// </summary>
    private readonly IDictionaryPointer _pointer;
    /// <summary>
    /// True only when this instance is responsible for the dictionary's lifetime.
    /// </summary>
    private readonly bool _ownsPointer;

    /// <summary>
    /// Null or empty input yields a new empty owned dictionary without calling UnpackCore.
    /// </summary>
    public static unsafe NativeDictionary Unpack(byte[]? data)
    {
        if (data == null || data.Length <= 0)
        {
            return new NativeDictionary();
        }

        // Pinned so the GC can't move the array while UnpackCore reads it.
        fixed (byte* bytes = data)
        {
            return UnpackCore(bytes, data.Length);
        }
    }

    public static unsafe NativeDictionary Unpack(ArraySegment<byte> data)
    {
        if (data.Count == 0)
        {
            return new NativeDictionary();
        }

        // The whole backing array is pinned and the segment offset added; for example, Offset 4
        // and Count 10 unpack bytes 4 through 13.
        fixed (byte* bytes = data.Array)
        {
            return UnpackCore(bytes + data.Offset, data.Count);
        }
    }

    public static unsafe NativeDictionary Unpack(IntPtr data, int size)
    {
        // A negative size throws; a null address or zero size gives an empty dictionary.
        Verify.Argument.IsNotNegative(size, nameof(size));

        if (data == IntPtr.Zero || size == 0)
        {
            return new NativeDictionary();
        }

        return UnpackCore((byte*)data, size);
    }

    internal NativeDictionary(IDictionaryPointer pointer, bool ownsPointer)
    {
        _pointer = pointer;
        _ownsPointer = ownsPointer;
        Keys = new KeyCollection(this);
        Values = new ValueCollection(this);
        // A borrowed dictionary belongs to its native struct, so the finalizer has nothing to
        // free.
        if (!ownsPointer)
        {
            GC.SuppressFinalize(this);
        }
    }

    internal unsafe NativeDictionary(AVDictionary* pointer, bool ownsPointer)
        : this(new DictionaryPointer(pointer), ownsPointer)
    {
    }

    public NativeDictionary()
        : this(new DictionaryPointer(), ownsPointer: true)
    {
    }

    internal unsafe AVDictionary* Pointer => _pointer.Pointer;

    public bool IsReadOnly => _pointer.IsReadOnly;

    public KeyCollection Keys { get; }

    public ValueCollection Values { get; }

    IEnumerable<string> IReadOnlyDictionary<string, string>.Keys => Keys;

    IEnumerable<string> IReadOnlyDictionary<string, string>.Values => Values;

    /// <summary>
    /// Lookups here pass AV_DICT_MATCH_CASE, so "Title" and "title" are distinct keys.
    /// </summary>
    public unsafe string this[string key]
    {
        get
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            var entry = FindEntry(key, null, lib.AV_DICT_MATCH_CASE);
            // A missing key throws ArgumentException rather than returning null; TryGetValue is
            // the way to probe.
            if (entry == null)
            {
                throw new ArgumentException("Dictionary does not contain value with specified key.", nameof(key));
            }

            return Utility.AsManagedString(Encoding.UTF8, entry->value);
        }
        set
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            Verify.Argument.IsNotNull(key, nameof(key));
            Verify.Argument.IsNotNull(value, nameof(value));
            // Without AV_DICT_DONT_OVERWRITE, an entry with the same exact key receives the new
            // value.
            SetValueCore(key, value, lib.AV_DICT_MATCH_CASE);
        }
    }

    public void Add(string key, string value)
    {
        Verify.State.IsNotDisposed(this, IsDisposed);
        Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
        Verify.Argument.IsNotNull(key, nameof(key));
        Verify.Argument.IsNotNull(value, nameof(value));
        // AV_DICT_DONT_OVERWRITE tells FFmpeg to keep the value of an existing entry with this
        // key.
        SetValueCore(key, value, lib.AV_DICT_DONT_OVERWRITE | lib.AV_DICT_MATCH_CASE);
    }

    public void Remove(string key)
    {
        Verify.State.IsNotDisposed(this, IsDisposed);
        Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
        Verify.Argument.IsNotNull(key, nameof(key));
        RemoveValueCore(key, lib.AV_DICT_MATCH_CASE);
    }

    public unsafe bool TryRemove(string key, out string? value)
    {
        // Read-only is checked before disposal, so a read-only instance throws even when disposed,
        // while a disposed writable one just returns false.
        Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
        Verify.Argument.IsNotNull(key, nameof(key));

        if (!IsDisposed)
        {
            var entryRef = FindEntry(key, null, lib.AV_DICT_MATCH_CASE);
            if (entryRef != null)
            {
                // entryRef points into native storage, so the string is copied out before the
                // entry is removed.
                value = Utility.AsManagedString(Encoding.UTF8, entryRef->value);
                RemoveValueCore(key, lib.AV_DICT_MATCH_CASE);
                return true;
            }
        }

        value = null;
        return false;
    }

    public unsafe bool ContainsKey(string key) =>
        !IsDisposed && !(FindEntry(key, null, lib.AV_DICT_MATCH_CASE) == null);

    /// <summary>
    /// Flags 0 lets FFmpeg match keys ignoring case: with ignoreCase true, "TITLE" finds "title".
    /// </summary>
    public unsafe bool ContainsKey(string key, bool ignoreCase) =>
        !IsDisposed && !(FindEntry(key, null, ignoreCase ? 0 : lib.AV_DICT_MATCH_CASE) == null);

    /// <summary>
    /// Flags 0, unlike the indexer setter, so an existing key is matched without regard to case.
    /// </summary>
    public void SetValue(string key, string value)
    {
        SetValueCore(key, value, flags: 0);
    }

    public void SetValue(string key, long value)
    {
        SetValueCore(key, value, flags: 0);
    }

    /// <summary>
    /// A disposed instance reports no value instead of throwing.
    /// </summary>
    public unsafe bool TryGetValue(string key, out string? value)
    {
        if (IsDisposed)
        {
            value = null;
            return false;
        }

        var entry = FindEntry(key, null, lib.AV_DICT_MATCH_CASE);
        if (entry == null)
        {
            value = null;
            return false;
        }

        value = Utility.AsManagedString(Encoding.UTF8, entry->value);
        return true;
    }

    public unsafe bool TryGetValue(string key, bool ignoreCase, out string? value)
    {
        if (IsDisposed)
        {
            value = null;
            return false;
        }

        var entry = FindEntry(key, null, ignoreCase ? 0 : lib.AV_DICT_MATCH_CASE);

        if (entry == null)
        {
            value = null;
            return false;
        }

        value = Utility.AsManagedString(Encoding.UTF8, entry->value);
        return true;
    }

    object ICloneable.Clone() => Clone();

    /// <summary>
    /// The enumerator captures the current dictionary pointer, so it must not be used after the
    /// dictionary is replaced or freed.
    /// </summary>
    public unsafe Enumerator GetEnumerator()
    {
        Verify.State.IsNotDisposed(this, IsDisposed);
        return new Enumerator(_pointer.Pointer);
    }

    IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => ToString('=', ';');

    public partial struct Enumerator : IEnumerator<KeyValuePair<string, string>>
    {
        private readonly unsafe AVDictionary* _dictionary;
        /// <summary>
        /// A null _current means the walk hasn't started; Reset returns to that state.
        /// </summary>
        private unsafe AVDictionaryEntry* _current;

        internal unsafe Enumerator(AVDictionary* dictionary)
        {
            _dictionary = dictionary;
            _current = null;
            Current = default;
        }

        public KeyValuePair<string, string> Current { get; private set; }

        object IEnumerator.Current => Current;

        public unsafe void Reset()
        {
            _current = null;
            Current = default;
        }

        public void Dispose()
        {
            // Ignore.
        }
    }

    public sealed partial class KeyCollection : IReadOnlyCollection<string>
    {
        private readonly NativeDictionary _dictionary;

        internal KeyCollection(NativeDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        /// <summary>
        /// Counts come from the owning dictionary, so the collection reflects later edits.
        /// </summary>
        public int Count => _dictionary.Count;

        public unsafe Enumerator GetEnumerator()
        {
            // Each enumeration checks the owner for disposal and reads its pointer afresh.
            Verify.State.IsNotDisposed(_dictionary, _dictionary.IsDisposed);
            return new Enumerator(_dictionary.Pointer);
        }

        IEnumerator<string> IEnumerable<string>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public partial struct Enumerator : IEnumerator<string>
        {
            private readonly unsafe AVDictionary* _dictionary;
            private unsafe AVDictionaryEntry* _current;

            internal unsafe Enumerator(AVDictionary* dictionary)
            {
                _dictionary = dictionary;
                _current = null;
                Current = default!;
            }

            public string Current { get; private set; }

            object IEnumerator.Current => Current;

            public unsafe void Reset()
            {
                _current = null;
                Current = default!;
            }

            public void Dispose()
            {
                // Ignore.
            }
        }
    }

    public sealed partial class ValueCollection : IReadOnlyCollection<string>
    {
        private readonly NativeDictionary _dictionary;

        internal ValueCollection(NativeDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        public int Count => _dictionary.Count;

        public unsafe Enumerator GetEnumerator()
        {
            Verify.State.IsNotDisposed(_dictionary, _dictionary.IsDisposed);
            return new Enumerator(_dictionary.Pointer);
        }

        IEnumerator<string> IEnumerable<string>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public partial struct Enumerator : IEnumerator<string>
        {
            private readonly unsafe AVDictionary* _dictionary;
            private unsafe AVDictionaryEntry* _current;

            internal unsafe Enumerator(AVDictionary* dictionary)
            {
                _dictionary = dictionary;
                _current = null;
                Current = null!;
            }

            public string Current { get; private set; }

            object IEnumerator.Current => Current;

            public unsafe void Reset()
            {
                _current = null;
                Current = null!;
            }

            public void Dispose()
            {
                // Ignore.
            }
        }
    }
}

/// <summary>
/// Program metadata slot; the setter writes into the AVProgram, so a replaced dictionary stays
/// attached.
/// </summary>
internal sealed unsafe class ProgramMetadataPointer : IDictionaryPointer
{
    private readonly AVProgram* _program;

    public ProgramMetadataPointer(AVProgram* program)
    {
        _program = program;
    }

    public AVDictionary* Pointer
    {
        get => _program->metadata;
        set
        {
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            _program->metadata = value;
        }
    }

    public bool IsReadOnly { get; set; }
}

/// <summary>
/// Stream metadata slot; setting IsReadOnly blocks replacement of the dictionary.
/// </summary>
internal sealed unsafe class StreamMetadataPointer : IDictionaryPointer
{
    private readonly AVStream* _stream;

    public StreamMetadataPointer(AVStream* stream)
    {
        _stream = stream;
    }

    public AVDictionary* Pointer
    {
        get => _stream->metadata;
        set
        {
            Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
            _stream->metadata = value;
        }
    }

    public bool IsReadOnly { get; set; }
}
