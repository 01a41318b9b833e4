using System.Linq;
using System.Text;

namespace Dalledor.Framework;

public static class AssemblyInfoExtensions
{
    public static string GetFullVersion(this AssemblyInfo info)
    {
        Verify.Argument.IsNotNull(info, nameof(info));

        var config = info.Configuration;
        var version = info.Assembly.GetName().Version;

        // With no assembly version the string starts empty, so the result may be only "-Release"
        // or empty.
        var fullName = version is not null ?
            new StringBuilder($"{version.Major}.{version.Minor}.{version.Build}") :
            new StringBuilder();

        if (!string.IsNullOrEmpty(config))
            fullName.Append($"-{config}");

        if (version is not null && version.Revision != 0)
            fullName.Append($" (build {version.Revision})");

        return fullName.ToString();
    }
}
