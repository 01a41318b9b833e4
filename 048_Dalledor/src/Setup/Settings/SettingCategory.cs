using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a logical group for related settings.
/// </summary>
public sealed class SettingCategory : ISettingNameProvider
{
    /// <summary>
    /// Gets a default category.
    /// </summary>
    public static readonly SettingCategory Default = new(nameof(Default), string.Empty);

    /// <summary>
    /// Initializes a new instance of the <see cref="SettingCategory"/> class with given values.
    /// </summary>
    /// <param name="name">The category's name.</param>
    /// <param name="displayName">The category's text that will be dispalyed to the user.</param>
    public SettingCategory(string name, string displayName)
    {
        // This overload does not check name or displayName, so a null display text shows up later
        // through DisplayNameSource.
        Name = name;
        DisplayNameSource = new ConstantString(displayName);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SettingCategory"/> class with given values.
    /// </summary>
    /// <param name="name">The category's name.</param>
    /// <param name="displayNameSource">The <see cref="IStringSource"/>, that represents specific language variation of a category's text that will be dispalyed to the user.</param>
    public SettingCategory(string name, IStringSource displayNameSource)
    {
        // Only the source is checked; name may still be null.
        Argument.IsNotNull(displayNameSource, nameof(displayNameSource));
        Name = name;
        DisplayNameSource = displayNameSource;
    }

    /// <summary>
    /// Gets the category's name.
    /// </summary>
    public string Name { get; }
    /// <summary>
    /// DisplayName reads the source on every access, so a localized source can return different
    /// text after the language changes.
    /// </summary>
    internal IStringSource DisplayNameSource { get; }
    /// <summary>
    /// Gets the category's text that will be dispalyed to the user. A value is taken from <see cref="DisplayNameSource"/>.
    /// </summary>
    public string DisplayName => DisplayNameSource.Value;

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString() => DisplayName;

    /// <summary>
    /// Gets the category's name.
    /// </summary>
    public string SettingName => Name;
}
