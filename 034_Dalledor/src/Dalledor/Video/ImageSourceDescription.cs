/*
 * Immutable record of an image source's type, name, localizable display name and supported service
 * types; the constructor stores values as given, without checks.
 */
using Dalledor.Localization;
using System;
using System.Collections.Generic;


namespace Dalledor.Video
{
    public class ImageSourceDescription
    {
        public ImageSourceDescription(Type type, string name, IStringSource displayName, IReadOnlyList<Type> supportedServices)
        {
            Type = type;
            Name = name;
            DisplayName = displayName;
            SupportedServices = supportedServices;
        }


        public Type Type { get; }

        public string Name { get; }

        public IStringSource DisplayName { get; }

        public IReadOnlyList<Type> SupportedServices { get; }
    }
}
