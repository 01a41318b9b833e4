/*
 * Passes streams through unchanged, giving the identity coding for bodies that are read and
 * written as they are.
 */
using System.IO;

namespace Dalledor.Http.Content
{
    public sealed class IdentityContentEncoder : IContentEncoder
    {
        public string ContentEncoding => "identity";

        public Stream WrapInputStream(Stream inputStream) => inputStream;

        public Stream WrapOutputStream(Stream outputStream) => outputStream;
    }
}
