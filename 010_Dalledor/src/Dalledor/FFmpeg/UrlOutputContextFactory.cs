/*
 * Factory that creates an OutputContext from a URL on each Create call. The URL must be neither
 * null nor whitespace, and Create is virtual for subclasses.
 */
namespace Dalledor.FFmpeg;

public class UrlOutputContextFactory : IFactory<OutputContext>
{
    protected readonly string _streamUrl;
    protected readonly OutputContextOptions _options;

    public UrlOutputContextFactory(string streamUrl, OutputContextOptions options = null)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(streamUrl, nameof(streamUrl));

        _streamUrl = streamUrl;
        _options = options;
    }

    public virtual OutputContext Create()
    {
        return new OutputContext(_streamUrl, _options);
    }
}
