/*
 * Encoder stages, from awaiting an output target through writing to done or disposed.
 */
namespace Dalledor.Imaging.Jpeg;

public enum JpegEncoderState
{
    OutputRequired,
    SetupRequired,
    Configuration,
    WritingImage,
    Done,
    Disposed,
}
