/*
 * Values follow declaration order, so Disposed is 0 for the decoder but 3 for the encoder.
 */
namespace Dalledor.Imaging.Png;
public enum PngDecoderState : int { Disposed, InputRequired, ReadInfoRequired, ReadyToStart, ReadingImage }
public enum PngEncoderState : int { OutputRequired, Configuration, WritingImage, Disposed }
