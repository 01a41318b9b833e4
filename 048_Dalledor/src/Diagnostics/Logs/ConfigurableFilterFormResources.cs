/*
 * Exposes the filter form's icons as static properties, each built once when the class is first
 * used: two .ico icons read from this assembly's manifest resources, and six PNG-backed icon
 * resources named by a template.
 */
using System;
using System.Runtime.Versioning;
using Dalledor.Controls;

namespace Dalledor.Diagnostics.Logs;

[SupportedOSPlatform("windows")]
internal static class ConfigurableFilterFormResources
{
    /// <summary>
    /// If either .ico resource is missing, LoadIcon throws during static initialization, so first
    /// access to any member fails with a TypeInitializationException.
    /// </summary>
    public static System.Drawing.Icon NamespaceIcon { get; } = LoadIcon("namespace");
    public static System.Drawing.Icon ClassIcon { get; } = LoadIcon("class");

    public static IIconResource Check { get; } = MakeIconResource("check", 16);
    public static IIconResource Uncheck { get; } = MakeIconResource("uncheck", 16);
    public static IIconResource Collapse { get; } = MakeIconResource("collapse", 16);
    public static IIconResource Expand { get; } = MakeIconResource("expand", 16);
    public static IIconResource Refresh { get; } = MakeIconResource("refresh", 16);
    public static IIconResource Search { get; } = MakeIconResource("search", 16);

    private static IIconResource MakeIconResource(string name, params int[] sizes)
    {
        // The name keeps a {0} placeholder, and every caller here passes only size 16.
        return new AssemblyEmbeddedResourceIcon(typeof(LogViewToolStrip).Assembly,
            "Dalledor.Logs.Filter.Icons." + name + "-{0}.png",
            sizes
        );
    }

    private static System.Drawing.Icon LoadIcon(string name)
    {
        var resName = "Dalledor.Logs.Filter.Icons." + name + ".ico";

        using var stream = typeof(ConfigurableFilterFormResources).Assembly.GetManifestResourceStream(resName) ??
            throw new ArgumentException("Resource '" + resName + "' was not found.", nameof(name));

        return new System.Drawing.Icon(stream);
    }
}
