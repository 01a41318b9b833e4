/*
 * Returns an INavBarBuilder's navigation markup for a relative URI as a string, building it into a
 * StringWriter.
 */
using System.IO;

namespace Dalledor.Http.Html
{
    public static class NavBarBuilderExtensions
    {
        public static string Build(this INavBarBuilder builder, string relativeUri)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            using (var writer = new StringWriter())
            {
                builder.Build(relativeUri, writer);
                return writer.ToString();
            }
        }
    }
}
