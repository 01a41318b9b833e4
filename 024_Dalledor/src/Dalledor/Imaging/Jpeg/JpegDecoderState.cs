/*
 * Decoder stages, from awaiting input through reading the image to done or disposed.
 */
namespace Dalledor.Imaging.Jpeg;

public enum JpegDecoderState
{
    InputRequired,
    ReadHeaderRequired,
    Configuration,
    ReadingImage,
    Done,
    Disposed,
}
