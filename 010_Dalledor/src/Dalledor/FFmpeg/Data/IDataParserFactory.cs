/*
 * Checks whether a media stream can be parsed and builds a typed parser for it.
 */
namespace Dalledor.FFmpeg.Data {
    public interface IDataParserFactory<T> {
        bool CanParse(IInputMediaStream stream);

        IDataParser<T>? Create(IInputMediaStream stream);
    }
}
