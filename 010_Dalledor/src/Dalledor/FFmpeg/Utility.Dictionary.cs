/*
 * Builds a native AVDictionary by calling av_dict_set once per pair. Each key and value is copied
 * into temporary UTF-8 buffers that are freed right after that call. With flags 0, a repeated key
 * replaces the earlier value. If any set fails, the partially built dictionary is freed before the
 * exception is rethrown. A null sequence gives a null dictionary.
 */
using System.Collections.Generic;
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // Options handed to FFmpeg as a native dictionary, which the caller frees (av_dict_free).
    static partial class Utility
    {
        public static unsafe AVDictionary* AsUnmanagedDictionary(IEnumerable<KeyValuePair<string, string>>? values)
        {
            AVDictionary* dictionary = null;
            if (values == null)
                return null;

            try
            {
                foreach (var pair in values)
                {
                    sbyte* key = Allocator.AllocateString(Encoding.UTF8, pair.Key);
                    sbyte* value = Allocator.AllocateString(Encoding.UTF8, pair.Value);
                    try
                    {
                        // With flags 0, av_dict_set keeps its own copies of key and value, which
                        // is why the buffers can be freed immediately afterwards.
                        Library.ThrowOnError(lib.avutil.av_dict_set(&dictionary, key, value, 0));
                    }
                    finally
                    {
                        Memory.Free(key);
                        if (value != null)
                            Memory.Free(value);
                    }
                }
            }
            catch
            {
                // This frees whatever entries were added before the failure, so the caller never
                // receives a half-built dictionary.
                lib.avutil.av_dict_free(&dictionary);
                throw;
            }

            return dictionary;
        }
    }
}
