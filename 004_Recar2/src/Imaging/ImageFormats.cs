/*
 * Defines the three known formats, JPEG, PNG and BMP, once in the static constructor. They are
 * exposed as properties and as a read-only list in that order. Lookup works by name through
 * TryGetFormat or by extension through FindByExtension, and both ignore case. Each description is
 * a localized string keyed by the format's name under one localization scope.
 */
using Dalledor;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Recar2.Imaging
{


    public static class ImageFormats
    {


        static ImageFormats()
        {
            LocalizationScope = new Dalledor.Localization.LocalizationScope( "Automarshal.Imaging.ImageFormats" );

            // Locale resources of this assembly are loaded before the localized descriptions are
            // created.
            Dalledor.Localization.Locales.LoadFromAssembly( typeof( ImageFormats ).Assembly );

            KnownFormats = Array.AsReadOnly( new ImageFormat[]
            {
                JPEG = new ImageFormat(
                    "JPEG",
                    new Dalledor.Localization.LocalizedString( LocalizationScope + "JPEG" ),
                    ".jpg" ),

                PNG = new ImageFormat(
                    "PNG",
                    new Dalledor.Localization.LocalizedString( LocalizationScope + "PNG" ),
                    ".png" ),

                BMP = new ImageFormat(
                    "BMP",
                    new Dalledor.Localization.LocalizedString( LocalizationScope + "BMP" ),
                    ".bmp" )
            } );
        }




        private static Dalledor.Localization.LocalizationScope LocalizationScope { get; }

        public static ImageFormat JPEG { get; }


        public static ImageFormat BMP { get; }


        public static ImageFormat PNG { get; }


        public static IReadOnlyList<ImageFormat> KnownFormats { get; }




        public static bool TryGetFormat( string name, out ImageFormat imageFormat )
        {
            // A null or blank name throws instead of returning false. Any other unknown name, such
            // as "TIFF", returns false with a null format.
            Verify.Argument.IsNeitherNullNorWhitespace( name, nameof( name ) );

            if ( StringComparer.OrdinalIgnoreCase.Equals( name, BMP.Name ) )
            {
                imageFormat = BMP;
                return true;
            }

            if ( StringComparer.OrdinalIgnoreCase.Equals( name, PNG.Name ) )
            {
                imageFormat = PNG;
                return true;
            }

            if ( StringComparer.OrdinalIgnoreCase.Equals( name, JPEG.Name ) )
            {
                imageFormat = JPEG;
                return true;
            }


            imageFormat = null;
            return false;
        }

        public static ImageFormat FindByExtension( string extension )
        {
            var comparer = StringComparer.OrdinalIgnoreCase;

            // The extension must include the dot and match the Filter, ignoring case. For example,
            // ".PNG" finds PNG, while ".jpeg" and "png" give null.
            return KnownFormats.FirstOrDefault( format => comparer.Equals( format.Filter, extension ) );
        }


    }


}
