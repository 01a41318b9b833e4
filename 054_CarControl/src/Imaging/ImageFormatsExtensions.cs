/*
 * Describes the image formats the program knows as three fixed ImageFormat instances built once in
 * a static constructor, each with a name, a localized description and a file extension.
 * TryGetFormat looks a format up by name and FindByExtension by extension. GetFilters joins any
 * set of formats into a file dialog filter string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Localization;

namespace CarControl.Imaging
{
    public sealed class ImageFormat
    {
        public string Name { get; }

        private IStringSource DescriptionSource { get; }
        /// <summary>
        /// Null when no description source was given; otherwise the text is read from the source on
        /// each access.
        /// </summary>
        public string Descrition => DescriptionSource?.Value;

        public string Filter { get; }

        public ImageFormat(string format, IStringSource description, string filters)
        {
            Name = format;
            DescriptionSource = description;
            Filter = filters;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public static class ImageFormats
    {
        // FORMATS
        static ImageFormats()
        {
            // The scope must exist before the formats are created, since each description key is
            // built from it plus the format's property name.
            LocalizationScope = new LocalizationScope("Automarshal.Imaging.ImageFormats");

            Locales.LoadFromAssembly(typeof(ImageFormats).Assembly);

            KnownFormats = Array.AsReadOnly(new[]
            {
                JPEG = new ImageFormat("JPEG", new LocalizedString(LocalizationScope + nameof(JPEG)), ".jpg"),
                PNG =  new ImageFormat("PNG",  new LocalizedString(LocalizationScope + nameof(PNG)),  ".png"),
                BMP =  new ImageFormat("BMP",  new LocalizedString(LocalizationScope + nameof(BMP)),  ".bmp")
            });
        }

        public static bool TryGetFormat(string name, out ImageFormat imageFormat)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));

            if (StringComparer.OrdinalIgnoreCase.Equals(name, BMP.Name))
            {
                imageFormat = BMP;
                return true;
            }

            if (StringComparer.OrdinalIgnoreCase.Equals(name, PNG.Name))
            {
                imageFormat = PNG;
                return true;
            }

            if (StringComparer.OrdinalIgnoreCase.Equals(name, JPEG.Name))
            {
                imageFormat = JPEG;
                return true;
            }

            imageFormat = null;
            return false;
        }

        /// <summary>
        /// Compares against Filter, dot included, ignoring case: ".PNG" finds PNG, while "png" or
        /// null find nothing and return null.
        /// </summary>
        public static ImageFormat FindByExtension(string extension)
        {
            var comparer = StringComparer.OrdinalIgnoreCase;
            return KnownFormats.FirstOrDefault(format => comparer.Equals(format.Filter, extension));
        }

        private static LocalizationScope LocalizationScope { get; }

        public static ImageFormat JPEG { get; }

        public static ImageFormat BMP { get; }

        public static ImageFormat PNG { get; }

        public static IReadOnlyList<ImageFormat> KnownFormats { get; }
    }

    public static class ImageFormatsExtensions
    {
        public static string GetFilters(this IEnumerable<ImageFormat> formats)
        {
            // Each format becomes a description and pattern pair, and input order is kept. For
            // example, JPEG then PNG give "<JPEG text>|*.jpg|<PNG text>|*.png".
            return string.Join("|", formats.Select(x => x.Descrition + "|*" + x.Filter));
        }
    }
}
