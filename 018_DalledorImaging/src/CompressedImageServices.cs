/*
 * Keeps a process-wide map from compressed image formats to the services that handle them. Every
 * read and write takes a lock on the dictionary. Formats are registered once and then looked up
 * either directly or by file extension.
 */
using System.Collections.Generic;

namespace Dalledor.Imaging
{
    public static class CompressedImageServices
    {
        private static readonly Dictionary<ImageDataFormat, ICompressedFormatService> _services = new Dictionary<ImageDataFormat, ICompressedFormatService>();

        public static void RegisterService(ImageDataFormat dataFormat, ICompressedFormatService service)
        {
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            // Only compressed formats can be registered, so any format found here is compressed.
            Verify.Argument.IsTrue(dataFormat.FormatType == ImageDataFormatType.Compressed, "dataFormat", "Compressed format is required.");
            Verify.Argument.IsNotNull(service, "service");

            lock (_services)
            {
                // Dictionary.Add throws on a key already present, so each format can be registered
                // only once.
                _services.Add(dataFormat, service);
            }
        }

        public static ICompressedFormatService GetService(ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");

            lock (_services)
            {
                ICompressedFormatService service;
                // Leaves service null when the format has no registration; callers test for that.
                _services.TryGetValue(dataFormat, out service);
                return service;
            }
        }

        public static ImageDataFormat FindFormatByFileExtension(string fileExtension, out ICompressedFormatService service)
        {
            lock (_services)
            {
                // Returns the first service that accepts the extension, in dictionary enumeration
                // order, which the dictionary does not guarantee. If none matches, both the result
                // and service are null.
                foreach (KeyValuePair<ImageDataFormat, ICompressedFormatService> pair in _services)
                {
                    if (pair.Value.SupportsFileExtension(fileExtension))
                    {
                        service = pair.Value;
                        return pair.Key;
                    }
                }
            }

            service = null;
            return null;
        }
    }
}
