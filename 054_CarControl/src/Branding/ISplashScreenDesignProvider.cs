/*
 * Describes a splash screen layout: a background image, the bounds and fill color of a progress
 * bar, and, for each of three texts (progress message, version, investor), a location, a text
 * color and a background color.
 */
using System.Drawing;

namespace CarControl.Branding
{
    public interface ISplashScreenDesignProvider
    {
        Image BackgroundImage { get; }

        Rectangle ProgressBarBounds { get; }

        Color ProgressBarFillColor { get; }

        Point ProgressMessageTextLocation { get; }

        Color ProgressMessageTextColor { get; }

        Color ProgressMessageBackgroundColor { get; }

        Point VersionTextLocation { get; }
        
        Color VersionTextColor { get; }

        Color VersionBackgroundColor { get; }

        Point InvestorTextLocation { get; }

        Color InvestorTextColor { get; }

        Color InvestorBackgroundColor { get; }
    }
}
