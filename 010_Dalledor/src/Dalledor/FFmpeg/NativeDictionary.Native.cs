/*
 * _pointer may be a field of another native object. So the set methods and Dispose read the
 * dictionary into a local, pass its address to FFmpeg and write it back. Managed strings become
 * temporary UTF-8 copies freed after each call. Enumerators walk entries through av_dict_get with
 * an empty key, keeping the previous entry as their position. Only an instance created as owner
 * frees its native dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg;

// The operations of NativeDictionary over libavutil's AVDictionary (av_dict_get, av_dict_set,
// av_dict_copy, av_dict_get_string, av_dict_free); keys and values are UTF-8.
public partial class NativeDictionary
{
    /// <summary>
    /// av_dict_get with an empty key and this flag walks every entry.
    /// </summary>
    private const int AV_DICT_IGNORE_SUFFIX = 2;

    /// <summary>
    /// A disposed dictionary reports zero entries rather than throwing.
    /// </summary>
    public unsafe int Count => IsDisposed ? 0 : lib.avutil.av_dict_count(_pointer.Pointer);

    private static unsafe AVDictionaryEntry* NextEntry(AVDictionary* dictionary, AVDictionaryEntry* previous)
    {
        // The key lives on the stack for the call only. A null previous starts at the first entry,
        // and the result is null after the last.
        sbyte empty = 0;
        return lib.avutil.av_dict_get(dictionary, &empty, previous, AV_DICT_IGNORE_SUFFIX);
    }

    /// <summary>
    /// The flags pick the matching rule, and previous lets a caller resume after an earlier match.
    /// The returned entry points into the dictionary, not into the key copy.
    /// </summary>
    private unsafe AVDictionaryEntry* FindEntry(string key, AVDictionaryEntry* previous, int flags)
    {
        Verify.Argument.IsNotNull(key, nameof(key));

        sbyte* nativeKey = Allocator.AllocateString(Encoding.UTF8, key);
        try
        {
            return lib.avutil.av_dict_get(_pointer.Pointer, nativeKey, previous, flags);
        }
        finally
        {
            Memory.Free(nativeKey);
        }
    }

    private unsafe void SetValueCore(string key, string? value, int flags)
    {
        sbyte* nativeKey = Allocator.AllocateString(Encoding.UTF8, key);
        sbyte* nativeValue = Allocator.AllocateString(Encoding.UTF8, value);
        try
        {
            // av_dict_set may create or reallocate the dictionary, for example on the first set
            // while the pointer is null. So the new pointer is written back before the error
            // check, even when the call fails.
            AVDictionary* dictionary = _pointer.Pointer;
            int ret = lib.avutil.av_dict_set(&dictionary, nativeKey, nativeValue, flags);
            _pointer.Pointer = dictionary;
            Library.ThrowOnError(ret);
        }
        finally
        {
            Memory.Free(nativeKey);
            // The value pointer can be null, as RemoveValueCore passes no value, so it is freed
            // only when present.
            if (nativeValue != null)
                Memory.Free(nativeValue);
        }
    }

    private unsafe void SetValueCore(string key, long value, int flags)
    {
        sbyte* nativeKey = Allocator.AllocateString(Encoding.UTF8, key);
        try
        {
            AVDictionary* dictionary = _pointer.Pointer;
            // This keeps the same write-back as the string overload; av_dict_set_int stores the
            // number as its decimal text.
            int ret = lib.avutil.av_dict_set_int(&dictionary, nativeKey, value, flags);
            _pointer.Pointer = dictionary;
            Library.ThrowOnError(ret);
        }
        finally
        {
            Memory.Free(nativeKey);
        }
    }

    /// <summary>
    /// av_dict_set with a null value deletes the entry.
    /// </summary>
    private void RemoveValueCore(string key, int flags) => SetValueCore(key, (string?)null, flags);

    public unsafe NativeDictionary Clone()
    {
        Verify.State.IsNotDisposed(this, IsDisposed);

        AVDictionary* copy = null;
        // copy starts null so that av_dict_copy builds a new dictionary. A partial copy left by a
        // failure is freed before throwing.
        int ret = lib.avutil.av_dict_copy(&copy, _pointer.Pointer, 0);
        if (ret < 0)
        {
            lib.avutil.av_dict_free(&copy);
            Library.ThrowOnError(ret);
        }

        // The clone owns its copy and frees it itself, apart from this instance.
        return new NativeDictionary(copy, true);
    }

    public unsafe string ToString(char keyValueSeparator, char pairsSeparator)
    {
        if (IsDisposed)
            return string.Empty;

        sbyte* buffer = null;
        // av_dict_get_string allocates the buffer. Each separator is narrowed to one byte, so a
        // character above one byte is truncated.
        Library.ThrowOnError(lib.avutil.av_dict_get_string(_pointer.Pointer, &buffer, (sbyte)keyValueSeparator, (sbyte)pairsSeparator));
        try
        {
            return Utility.AsManagedString(Encoding.UTF8, buffer) ?? string.Empty;
        }
        finally
        {
            // The buffer is freed even when the conversion throws.
            lib.avutil.av_freep(&buffer);
        }
    }

    private static unsafe NativeDictionary UnpackCore(byte* data, int size)
    {
        AVDictionary* dictionary = null;
        // This parses packed key/value pairs, as packet side data carries them, into a new
        // dictionary. A partly filled dictionary is freed before the error is thrown.
        int ret = lib.avcodec.av_packet_unpack_dictionary(data, (nuint)size, &dictionary);
        if (ret < 0)
        {
            lib.avutil.av_dict_free(&dictionary);
            Library.ThrowOnError(ret);
        }

        return new NativeDictionary(dictionary, true);
    }

    protected override unsafe void Dispose(bool disposing)
    {
        // An instance over another object's field leaves it alone. Clearing the pointer after
        // freeing keeps the owner from holding a freed dictionary.
        if (_ownsPointer)
        {
            AVDictionary* dictionary = _pointer.Pointer;
            lib.avutil.av_dict_free(&dictionary);
            _pointer.Pointer = null;
        }
    }

    public partial struct Enumerator
    {
        public unsafe bool MoveNext()
        {
            // Each step asks for the entry after _current. Current becomes default once the walk
            // ends, and false ends the loop.
            _current = NextEntry(_dictionary, _current);
            Current = _current == null
                ? default
                : new KeyValuePair<string, string>(Utility.AsManagedString(Encoding.UTF8, _current->key), Utility.AsManagedString(Encoding.UTF8, _current->value));
            return _current != null;
        }
    }

    public sealed partial class KeyCollection
    {
        public partial struct Enumerator
        {
            public unsafe bool MoveNext()
            {
                _current = NextEntry(_dictionary, _current);
                // This walks in the same way as the pair enumerator, and only the key is
                // converted.
                Current = _current == null ? default! : Utility.AsManagedString(Encoding.UTF8, _current->key);
                return _current != null;
            }
        }
    }

    public sealed partial class ValueCollection
    {
        public partial struct Enumerator
        {
            public unsafe bool MoveNext()
            {
                _current = NextEntry(_dictionary, _current);
                // This walks in the same way, and only the value is converted.
                Current = _current == null ? null! : Utility.AsManagedString(Encoding.UTF8, _current->value);
                return _current != null;
            }
        }
    }
}
