using System;

#pragma warning disable 1591
namespace Dalledor
{
    /// <summary>
    /// These are hints for code analysis. This one is repeatable, so one member can name several
    /// providers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
    internal sealed class ValueProviderAttribute : Attribute
    {
        [NotNull]
        public string Name { get; }

        public ValueProviderAttribute([NotNull] string name) => Name = name;
    }

    /// <summary>
    /// Marks a parameter that should receive the name of one of the caller's own parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class InvokerParameterNameAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form sets Required to true. Pass false to mark text that must stay
        /// unlocalized.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }

        public LocalizationRequiredAttribute(bool @required) => Required = @required;

        public bool Required { get; }
    }

    /// <summary>
    /// Flags types whose values should be compared with Equals rather than == or !=.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    internal sealed class CannotApplyEqualityOperatorAttribute : Attribute { }

    /// <summary>
    ///   When applied to a target attribute, specifies a requirement for any type marked
    ///   with the target attribute to implement or inherit specific type or types
    /// </summary>
    /// <example><code>
    /// [BaseTypeRequired(typeof(IComponent))] // Specify requirement
    /// class ComponentAttribute : Attribute { }
    /// 
    /// [Component] // ComponentAttribute requires implementing IComponent interface
    /// class MyComponent : IComponent { }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true), BaseTypeRequired(typeof(Attribute))]
    internal sealed class BaseTypeRequiredAttribute : Attribute
    {
        [NotNull]
        public Type BaseType { get; }

        /// <summary>
        /// The attribute applies its own rule to itself: BaseTypeRequired(typeof(Attribute)) limits
        /// it to attribute classes.
        /// </summary>
        public BaseTypeRequiredAttribute([NotNull] Type baseType) => BaseType = baseType;
    }

    /// <summary>
    /// Marks a parameter whose delegate or sequence is used only during the call and is not kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class InstantHandleAttribute : Attribute { }

    /// <summary>
    /// Indicates that a method does not make any observable state changes.
    /// The same as <c>System.Diagnostics.Contracts.PureAttribute</c>
    /// </summary>
    /// <example><code>
    /// [Pure] int Multiply(int x, int y) => x * y;
    /// 
    /// void M() {
    ///   Multiply(123, 42); // Warning: Return value of pure method is not used
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class PureAttribute : Attribute { }

    /// <summary>
    /// Marks a method whose body serves as a code template at call sites.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class SourceTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify a format for looking
    /// up Master pages.
    /// </summary>
    /// <example><code>
    /// base.MasterLocationFormats = new[] { "~/Views/Shared/{1}/{0}.cshtml" };
    /// </code></example>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        [NotNull]
        public string Format { get; }

        /// <summary>
        /// In the format strings, {0} stands for the view name, {1} for the controller and {2} for
        /// the area, as in the example paths.
        /// </summary>
        public AspMvcAreaMasterLocationFormatAttribute([NotNull] string format) => Format = format;
    }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify a format for looking
    /// up partial views in Areas.
    /// </summary>
    /// <example><code>
    /// base.PartialViewLocationFormats = new[] { "~/Areas/{2}/Views/Shared/{1}/{0}.cshtml" };
    /// </code></example>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        [NotNull]
        public string Format { get; }

        public AspMvcAreaPartialViewLocationFormatAttribute([NotNull] string format) => Format = format;
    }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify a format for looking
    /// up views in Areas.
    /// </summary>
    /// <example><code>
    /// base.ViewLocationFormats = new[] {
    ///   "~/Areas/{2}/Views/Home/{1}/{0}.cshtml",
    ///   "~/Areas/{2}/Views/Common/{1}/{0}.cshtml",
    /// };
    /// </code></example>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        [NotNull]
        public string Format { get; }

        public AspMvcAreaViewLocationFormatAttribute([NotNull] string format) => Format = format;
    }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify a format for looking
    /// up Master pages.
    /// </summary>
    /// <example><code>
    /// base.MasterLocationFormats = new[] { "~/Views/Shared/{1}/{0}.cshtml" };
    /// </code></example>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        [NotNull]
        public string Format { get; }

        public AspMvcMasterLocationFormatAttribute([NotNull] string format) => Format = format;
    }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify a format for looking
    /// up partial views.
    /// </summary>
    /// <example><code>
    /// base.PartialViewLocationFormats = new[] {
    ///   "~/Areas/{2}/Views/Home/{1}/{0}.cshtml",
    ///   "~/Areas/{2}/Views/Common/{1}/{0}.cshtml",
    /// };
    /// </code></example>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        [NotNull]
        public string Format { get; }

        public AspMvcPartialViewLocationFormatAttribute([NotNull] string format) => Format = format;
    }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify a format for looking
    /// up views.
    /// </summary>
    /// <example><code>
    /// base.ViewLocationFormats = new[] {
    ///   "~/Areas/{2}/Views/Home/{1}/{0}.cshtml",
    ///   "~/Areas/{2}/Views/Common/{1}/{0}.cshtml",
    /// };
    /// </code></example>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        [NotNull]
        public string Format { get; }

        public AspMvcViewLocationFormatAttribute([NotNull] string format) => Format = format;
    }

    /// <summary>
    /// Marks a string that names a master page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class AspMvcMasterAttribute : Attribute { }

    /// <summary>
    /// ASP.Net MVC attribute. Allows to specify which type is expected to be model for a controller (e.g. in RenderPartialExtensions).
    /// </summary>
    /// <example><code>
    /// [AspMvcModelType]
    /// public Type ViewType { get; set; }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class AspMvcModelTypeAttribute : Attribute { }

    /// <summary>
    /// Suppresses view-lookup errors reported inside the marked class or method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    internal sealed class AspMvcSuppressViewErrorAttribute : Attribute { }

    /// <summary>
    /// Marks a string that names a display template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class AspMvcDisplayTemplateAttribute : Attribute { }

    /// <summary>
    /// Marks a string that names an editor template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class AspMvcEditorTemplateAttribute : Attribute { }

    /// <summary>
    /// Marks a string that names a template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class AspMvcTemplateAttribute : Attribute { }

    /// <summary>
    /// Marks a string that names a view component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class AspMvcViewComponentAttribute : Attribute { }

    /// <summary>
    /// This one is limited to properties and parameters; fields cannot take it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    internal sealed class AspMvcActionSelectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class HtmlAttributeValueAttribute : Attribute
    {
        [NotNull]
        public string Name { get; }

        /// <summary>
        /// Name holds the HTML attribute name the marked value belongs to.
        /// </summary>
        public HtmlAttributeValueAttribute([NotNull] string name) => Name = name;
    }

    // Razor attributes

    /// <summary>
    /// Razor attribute. Indicates that the marked parameter or method is a Razor section.
    /// Use this attribute for custom wrappers similar to
    /// System.Web.WebPages.WebPageBase.RenderSection(String).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    internal sealed class RazorSectionAttribute : Attribute { }
}
