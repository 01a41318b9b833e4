/*
 * Immutable presentation timestamp and kind for one data item.
 */
namespace Dalledor.FFmpeg.Data;

public readonly record struct DataInfo(
	long PresentationTimestamp,
	DataType Type = DataType.Packet);
