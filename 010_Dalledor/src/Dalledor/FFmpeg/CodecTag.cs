/*
 * Pairs a codec ID with a four-byte tag for display.
 */
using System.Text;

namespace Dalledor.FFmpeg;

public readonly record struct CodecTag(CodecID ID, uint Tag) {
	/// <summary>
	/// A zero tag prints the ID alone. Otherwise the tag's four bytes follow in parentheses, lowest
	/// byte first, so 0x34363248 shows as (H264).
	/// </summary>
	public override string ToString() {
		if (Tag is 0)
			return ID.ToString();

		StringBuilder result = new();

		result.Append(ID);
		result.Append(' ');
		result.Append('(');
		result.Append((char) (byte) Tag);
		result.Append((char) (byte) (Tag >> 8));
		result.Append((char) (byte) (Tag >> 16));
		result.Append((char) (byte) (Tag >> 24));
		result.Append(')');

		return result.ToString();
	}
}
