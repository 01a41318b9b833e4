using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg
{
	// Constructors and members of wrappers that read their native object.

	public unsafe partial class CodecParser
	{
		internal CodecParser(AVCodecParser* parser)
		{
			_parser = parser;
			CodecIDs = GetCodecIDs(parser->codec_ids);
		}
	}

	public sealed partial class FilterPadsCollection
	{
		/// <summary>
		/// The pads of a filter's input or output list (avfilter_pad_count, avfilter_pad_get_name,
		/// avfilter_pad_get_type).
		/// </summary>
		internal unsafe FilterPadsCollection(FilterPadDirection direction, AVFilterPad* pads)
		{
			int count = pads == null ? 0 : lib.avfilter.avfilter_pad_count(pads);
			_pads = new FilterPad[count];
			for (int i = 0; i < count; i++)
			{
				_pads[i] = new FilterPad(direction, i,
					Utility.AsManagedString(lib.avfilter.avfilter_pad_get_name(pads, i)),
					(MediaType)lib.avfilter.avfilter_pad_get_type(pads, i));
			}
		}
	}

	public sealed unsafe partial class ObjectOptions
	{
		/// <summary>
		/// The options as text (av_opt_serialize): key and value separated by
		/// <paramref name="keyValueSeparator"/>, pairs by <paramref name="pairsSeparator"/>.
		/// </summary>
		public string Serialize(OptionFlags optionFlags, OptionSerializationFlags flags, char keyValueSeparator, char pairsSeparator)
		{
			var pointer = SafeGetPointer();
			sbyte* buffer = null;
			Library.ThrowOnError(lib.avutil.av_opt_serialize(pointer, (int)optionFlags, (int)flags, &buffer, (sbyte)keyValueSeparator, (sbyte)pairsSeparator));
			try
			{
				return Utility.AsManagedString(Encoding.UTF8, buffer);
			}
			finally
			{
				lib.avutil.av_free(buffer);
			}
		}
	}
}
