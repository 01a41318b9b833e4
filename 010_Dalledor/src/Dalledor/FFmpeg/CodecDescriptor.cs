using System.Collections.Generic;
using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Wraps a native AVCodecDescriptor. Names, MIME types and profiles are copied at construction,
/// while ID, media type and properties are read from the native struct on each access, so that
/// struct must outlive the wrapper.
/// </summary>
public class CodecDescriptor
{
    private readonly unsafe AVCodecDescriptor* _descriptor;

    /// <summary>
    /// Walks a null-terminated array of C strings, converting each entry until the first null one;
    /// a null array returns the shared empty array.
    /// </summary>
    private static unsafe IReadOnlyList<string> GetMimeTypes(sbyte** values)
    {
        if (values == null)
        {
            return Preallocated<string>.EmptyArray;
        }

        var list = new List<string>();
        while (*values != null)
        {
            list.Add(Utility.AsManagedString(*values)!);
            values++;
        }

        return list;
    }

    internal unsafe CodecDescriptor(AVCodecDescriptor* descriptor)
    {
        _descriptor = descriptor;
        // Both names are asserted non-null with the null-forgiving operator, yet ToString still
        // falls back to Name when LongName is null.
        Name = Utility.AsManagedString(descriptor->name)!;
        LongName = Utility.AsManagedString(descriptor->long_name)!;
        MimeTypes = GetMimeTypes(descriptor->mime_types);
        Profiles = Utility.GetProfiles(descriptor->profiles);
    }
    
    internal unsafe AVCodecDescriptor* Pointer => _descriptor;

    public unsafe CodecID ID => (CodecID)_descriptor->id;

    public unsafe MediaType MediaType => (MediaType)_descriptor->type;

    public string Name { get; }
    
    public string LongName { get; }
    
    public unsafe CodecProperties Properties => (CodecProperties)_descriptor->props;

    public IReadOnlyList<string> MimeTypes { get; }

    public IReadOnlyList<Profile> Profiles { get; }

    public override string ToString()
    {
        return LongName ?? Name;
    }
}
