using System.Drawing;

using Dalledor.Localization;

namespace Dalledor.IPL
{
    /// <summary>
    /// Describes a possible source for a preview image.
    /// </summary>
    public class PreviewImageSourceDescription
    {
        /// <summary>
        /// Both values are stored as given; neither is checked for null.
        /// </summary>
        public PreviewImageSourceDescription(Image smallIcon, IStringSource displayName)
        {
            SmallIcon = smallIcon;
            DisplayName = displayName;
        }

        /// <summary>
        /// Icon to display next to the description.
        /// </summary>
        public Image SmallIcon { get; }

        /// <summary>
        /// Display name of the source.
        /// </summary>
        public IStringSource DisplayName { get; }
    }
}
