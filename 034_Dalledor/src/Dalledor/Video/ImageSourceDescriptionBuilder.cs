/*
 * Collects optional description fields around a required source type and builds an
 * ImageSourceDescription, filling unset fields with defaults.
 */
using Dalledor.Localization;
using System;
using System.Collections.Generic;


namespace Dalledor.Video
{
    public class ImageSourceDescriptionBuilder
    {
        public ImageSourceDescriptionBuilder(Type imageSourceType)
        {
            Verify.Argument.IsNotNull(imageSourceType, nameof(imageSourceType));
            ImageSourceType = imageSourceType;
        }


        public Type ImageSourceType { get; }

        public string Name { get; set; }

        public IStringSource DisplayName { get; set; }

        public IReadOnlyList<Type> SupportedServices { get; set; }


        public ImageSourceDescription Build()
        {
            // Unset Name falls back to the type's simple name, unset DisplayName to a constant
            // string of that name, and unset services to an empty type array. A type named
            // CameraSource with nothing set gets "CameraSource" for both names.
            return new ImageSourceDescription(ImageSourceType, Name ?? ImageSourceType.Name, DisplayName ?? new ConstantString(Name ?? ImageSourceType.Name), SupportedServices ?? Type.EmptyTypes);
        }
    }
}
