/*
 * Byte-sized active format description codes, one per aspect-ratio arrangement.
 */
namespace Dalledor.FFmpeg
{
	public enum ActiveFormatDescription : byte
	{
		Same = 8,
		_4_3 = 9,
		_16_9 = 10,
		_14_9 = 11,
		_4_3_SP_14_9 = 13,
		_16_9_SP_14_9 = 14,
		_SP_4_3 = 15
	}
}
