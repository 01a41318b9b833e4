/*
 * Holds a tab's caption source and icon. The caption is read from the string source on every
 * DisplayName access; the source must not be null, while the icon may be.
 */
using Dalledor;
using Dalledor.Localization;
using System.Drawing;

namespace Recar2.Controls
{
    internal class TabHeader
    {
        public TabHeader(IStringSource displayNameSource, Image icon)
        {
            Verify.Argument.IsNotNull(displayNameSource, nameof(displayNameSource));

            DisplayNameSource = displayNameSource;
            Icon = icon;
        }

        private IStringSource DisplayNameSource { get; }

        public string DisplayName => DisplayNameSource.Value;

        public Image Icon { get;  }
    }
}
