/*
 * Describes one image format by its name, a localized description and a file extension that serves
 * as its filter; ToString returns the name.
 */
using Dalledor;
using Dalledor.Localization;


namespace Recar2.Imaging
{


    public sealed class ImageFormat
    {


        public ImageFormat( string format, IStringSource description, string filters )
        {
            Name = format;
            DescriptionSource = description;
            Filter = filters;
        }




        public string Name { get; }

        private IStringSource DescriptionSource { get; }

        public string Descrition
        {
            get
            {
                // Fetched from the string source on every access, and null when no source was
                // given.
                return this.DescriptionSource?.Value;
            }
        }

        public string Filter { get; }




        public override string ToString()
        {
            return this.Name;
        }


    }


}
