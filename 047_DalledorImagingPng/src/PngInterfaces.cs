/*
 * Declares pointer-based delegate signatures: read and write take a png_struct pointer, a byte
 * buffer and a size; flush takes only the struct; error takes an sbyte message pointer.
 */
using System;

namespace Dalledor.Imaging.Png;
internal unsafe delegate void ReadCallbackDelegate(Native.png_struct* png, byte* data, nuint size);
internal unsafe delegate void WriteCallbackDelegate(Native.png_struct* png, byte* data, nuint size);
internal unsafe delegate void FlushCallbackDelegate(Native.png_struct* png);
internal unsafe delegate void ErrorCallbackDelegate(Native.png_struct* png, sbyte* msg);
