/*
 * Saves a test video source's IsRotate and FrameDelay settings to object storage and loads them
 * back, passing false to the base constructor.
 */
using Dalledor.Storage;

namespace Dalledor.Video;

/// <summary>
///   Содержит конфигурацию источника-заглушки видеоизображения
/// </summary>
[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public sealed class TestVideoSourceConfiguration : VideoSourceConfiguration<TestVideoSource>
{
    /// <summary>
    ///   Инициализирует новый экземпляр класса <see cref="TestVideoSourceConfiguration"/>
    /// </summary>
    public TestVideoSourceConfiguration()
        : base(false)
    {}

    protected override void SaveVideoSourceConfigurationCore(TestVideoSource videoSource, IObjectStorageWriter writer)
    {
        // These parameter names must match the ones the load method reads.
        writer.WriteParameter("IsRotate", videoSource.IsRotate);
        writer.WriteParameter("FrameDelay", videoSource.FrameDelay);
    }

    protected override void LoadVideoSourceConfigurationCore(TestVideoSource videoSource, IObjectStorageReader reader)
    {
        // The fallback values true and 50 are the same ones the TestVideoSource constructor sets.
        videoSource.IsRotate = reader.TryReadParameter("IsRotate", true);
        videoSource.FrameDelay = reader.TryReadParameter("FrameDelay", 50);
    }
}
