using System;
using System.Reflection;

using Dalledor.Annotations;

namespace Dalledor.Framework;

public class AssemblyInfo
{
    public static AssemblyInfo FromCallingAssembly()
    {
        return new AssemblyInfo(Assembly.GetCallingAssembly());
    }

    public static AssemblyInfo FromEntryAssembly()
    {
        return new AssemblyInfo(Assembly.GetEntryAssembly() ??
            throw new InvalidOperationException("Entry assembly is not defined."));
    }

    public AssemblyInfo(Assembly assembly)
    {
        Verify.Argument.IsNotNull(assembly, nameof(assembly));

        Assembly = assembly;

        _configuration = AttributeValue<AssemblyConfigurationAttribute>.MakeLazy(assembly,
            a => a.Configuration);

        _product = AttributeValue<AssemblyProductAttribute>.MakeLazy(assembly,
            a => a.Product);

        _title = AttributeValue<AssemblyTitleAttribute>.MakeLazy(assembly,
            a => a.Title);

        _copyright = AttributeValue<AssemblyCopyrightAttribute>.MakeLazy(assembly,
            a => a.Copyright);

        _description = AttributeValue<AssemblyDescriptionAttribute>.MakeLazy(assembly,
            a => a.Description);

        _company = AttributeValue<AssemblyCompanyAttribute>.MakeLazy(assembly,
            a => a.Company);

        _trademark = AttributeValue<AssemblyTrademarkAttribute>.MakeLazy(assembly,
            a => a.Trademark);

        _informationalVersion = AttributeValue<AssemblyInformationalVersionAttribute>.MakeLazy(assembly,
            a => a.InformationalVersion);

        _commitId = AttributeValue<AssemblyVcsCommitIdAttribute>.MakeLazy(assembly,
            a => a.CommitId);

        _commitDate = AttributeValue<AssemblyVcsCommitDateAttribute>.MakeLazy(assembly,
            a => a.CommitDate);

        _compileDate = AttributeValue<AssemblyCompileDateAttribute>.MakeLazy(assembly,
            a => a.CompileDate);
    }

    public static AssemblyInfo EntryAssembly { get; } =
        FromEntryAssembly();

    public Assembly Assembly { get; }

    public string Title => _title.Value;

    public string Product => _product.Value;

    public string Configuration => _configuration.Value;

    public string Copyright => _copyright.Value;

    public string Description => _description.Value;

    public string Company => _company.Value;

    public string Trademark => _trademark.Value;

    public string InformationalVersion => _informationalVersion.Value;

    public DateTimeOffset? CompileDate => _compileDate.Value;

    public string CommitId => _commitId.Value;

    public DateTimeOffset? CommitDate => _commitDate.Value;

    public Version? Version => Assembly.GetName().Version;

    #region AttributeValue subclass
    private sealed class AttributeValue<T>
        where T : Attribute
    {
        private AttributeValue()
        {
        }

        public static Lazy<V> MakeLazy<V>(Assembly assembly, Func<T, V> func, V defaultValue = default!)
        {
            return new Lazy<V>(() =>
            {
                return GetAttributeValue(assembly, func, defaultValue);
            });
        }

        static V GetAttributeValue<V>(Assembly assembly, Func<T, V> accessor, V defaultValue = default!)
        {
            var attribute = assembly.GetCustomAttribute<T>();
            if (attribute is null)
                return defaultValue;

            return accessor(attribute);
        }
    }
    #endregion

    #region Fields
    private readonly Lazy<string> _configuration;
    private readonly Lazy<string> _product;
    private readonly Lazy<string> _title;
    private readonly Lazy<string> _copyright;
    private readonly Lazy<string> _description;
    private readonly Lazy<string> _company;
    private readonly Lazy<string> _trademark;
    private readonly Lazy<string> _informationalVersion;
    private readonly Lazy<string> _commitId;
    private readonly Lazy<DateTimeOffset?> _commitDate;
    private readonly Lazy<DateTimeOffset?> _compileDate;
    #endregion
}
