/*
 * Picks the decoders whose WrapperName equals the family name given to the constructor. The
 * library's codec list is scanned once, at construction, into a map from codec ID to a one-element
 * array. Later lookups only read that map, and unknown IDs get an empty array.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

internal sealed class FamilyDecoderPicker :
    DecoderPicker
{
    private readonly Dictionary<CodecID, Codec[]> _lookup;

    private static Dictionary<CodecID, Codec[]> GetLookup(string wrapperName)
    {
        var result = new Dictionary<CodecID, Codec[]>();

        foreach (var decoder in Library.Codecs)
        {
            if (decoder.WrapperName != wrapperName)
                continue;
            if (!decoder.IsDecoder)
                continue;

            // If two family decoders share an ID, the one enumerated later replaces the earlier
            // one.
            result[decoder.ID] = new Codec[] { decoder };
        }

        return result;
    }

    public FamilyDecoderPicker(string familyName)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(familyName, nameof(familyName));

        FamilyName = familyName;
        _lookup = GetLookup(familyName);
    }

    public string FamilyName { get; }

    public override IEnumerable<Codec> PickDecoderFor(CodecID codecID)
    {
        if (!_lookup.TryGetValue(codecID, out var result))
            return Preallocated<Codec>.EmptyArray;

        // The stored array is returned itself, not a copy.
        return result;
    }
}
