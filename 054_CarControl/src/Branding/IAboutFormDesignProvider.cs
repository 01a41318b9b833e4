/*
 * Supplies the read-only images, colors and support contact strings an about form draws with, so
 * its look comes from whichever implementation is passed in.
 */
using System.Drawing;

namespace CarControl.Branding
{
    public interface IAboutFormDesignProvider
    {
        Image BackgroundImageHeader { get; }
        
        Image BackgroundImageFooter { get; }
        
        Image HeaderBackground { get; }
        
        Color BorderColor { get; }

        Color SeparatorColor { get; }

        string TechSupportPhone { get; }

        string TechSupportEmail { get; }

        string TechSupportUrl { get; }

        string ProductPageUrl { get; }

        string CopyrightText { get; }
    }
}
