/*
 * Describes one native bitstream filter. The constructor reads its name once, its codec IDs
 * (collected by Utility.GetCodecIDs with AV_CODEC_ID_NONE as the end marker) and its private
 * option class.
 */
using System.Collections.Generic;
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed unsafe class BitStreamFilter {
	private readonly AVBitStreamFilter* _filter;

	internal BitStreamFilter(AVBitStreamFilter* filter) {
		_filter = filter;
		Name = Utility.AsManagedString(filter->name);
		Codecs = Utility.GetCodecIDs(filter->codec_ids, AVCodecID.AV_CODEC_ID_NONE);
		// GetWrapper is used rather than GetRequiredWrapper, so Class stays null when the lookup
		// gives no wrapper.
		Class = Library.ClassesLookup.GetWrapper(filter->priv_class);
	}

	internal AVBitStreamFilter* Pointer
		=> _filter;

	public string Name { get; }
	public IReadOnlyList<CodecID> Codecs { get; }
	public Class? Class { get; }

	public override string ToString()
		=> Name;
}
