/*
 * Base for coordinate spaces identified by a URI string, which ToString returns unchanged.
 */
namespace Dalledor.Onvif;

public abstract class Space
{
    protected Space(string uri)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(uri, nameof(uri));

        Uri = uri;
    }

    public string Uri { get; }

    public override string ToString() => Uri;
}
