/*
 * Gathers a product's names, icon, trademark and texts, and nests the about-form and splash-screen
 * providers, so one object carries all of the product's branding. It also lists by Guid the
 * plugins the product disables, and an app-kind postfix.
 */
using System;
using System.Drawing;
using CarControl.Framework;

namespace CarControl.Branding
{
    public interface IProductDesignProvider
    {
        string ApplicationProfileName { get; }

        string ApplicationCompanyName { get; }

        string ApplicationName { get; }
        
        string EnglishApplicationName { get; }
        
        string ApplicationDescription { get; }

        string DefaultNameForApplicationFiles { get; }
        
        Icon MainIcon { get; }

        string Trademark { get; }

        AppKindPostfix AppKindPostfix { get; }

        IAboutFormDesignProvider About { get; }

        ISplashScreenDesignProvider SplashScreen { get; }

        Guid[] DisabledPlugins { get; }

        string InvestorText { get; }
    }
}
