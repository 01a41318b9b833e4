/*
 * Declares marker attributes for ASP.NET MVC and Razor that are internal to this assembly. Each
 * one limits, through AttributeUsage, where it may be placed. None contains logic. Only the view
 * location format and HTML attribute value attributes carry data, each a single string set in the
 * constructor.
 */
using System;

namespace Dalledor
{
  // ASP.NET MVC attributes

  [AttributeUsage(
    AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field,
    AllowMultiple = true)]
  internal sealed class AspMvcViewLocationFormatAttribute : Attribute
  {
    /// <summary>
    /// AllowMultiple lets one target declare several formats. The string is stored without a check,
    /// so NotNull here is a declaration only, not a runtime guard.
    /// </summary>
    public AspMvcViewLocationFormatAttribute([NotNull] string format)
    {
      Format = format;
    }
    [NotNull]
    public string Format { get; }
  }

  /// <summary>
  /// Has no members, so placing it on a target is the whole signal.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class AspMvcMasterAttribute : Attribute { }

  /// <summary>ASP.NET MVC attribute. Indicates that a parameter is an MVC model type.</summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcModelTypeAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  internal sealed class AspMvcSuppressViewErrorAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class AspMvcDisplayTemplateAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class AspMvcEditorTemplateAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class AspMvcTemplateAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class AspMvcViewComponentAttribute : Attribute { }

  /// <summary>
  /// Unlike its neighbours, it may not be placed on fields, only on properties and parameters.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
  internal sealed class AspMvcActionSelectorAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class HtmlAttributeValueAttribute : Attribute
  {
    /// <summary>
    /// Stores the name as given, with no validation.
    /// </summary>
    public HtmlAttributeValueAttribute([NotNull] string name)
    {
      Name = name;
    }
    [NotNull]
    public string Name { get; }
  }

  /// <summary>
  /// Valid on methods and parameters.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  internal sealed class RazorSectionAttribute : Attribute { }
}
