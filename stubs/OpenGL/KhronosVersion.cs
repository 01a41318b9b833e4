// Stand-in for the version types of the OpenGL binding the Dalledor parts were built against
// (OpenGL.Net-style KhronosVersion / GlslVersion); only the members the parts use. A version is
// parsed from the strings the driver gives (glGetString GL_VERSION / GL_SHADING_LANGUAGE_VERSION).
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Dalledor.OpenGL
{
    /// <summary>
    /// A major.minor version of one Khronos API ("gl", "glsl"); versions of different APIs do not
    /// compare as equal.
    /// </summary>
    public class KhronosVersion : IComparable<KhronosVersion>
    {
        public const string ApiGl = "gl";
        public const string ApiGlsl = "glsl";

        static readonly Regex VersionPattern = new Regex(@"(\d+)\.(\d+)", RegexOptions.CultureInvariant);

        public KhronosVersion(int major, int minor, string api)
        {
            Verify.Argument.IsNotNegative(major, nameof(major));
            Verify.Argument.IsNotNegative(minor, nameof(minor));
            Verify.Argument.IsNeitherNullNorWhitespace(api, nameof(api));

            Major = major;
            Minor = minor;
            Api = api;
        }

        public int Major { get; }

        public int Minor { get; }

        public string Api { get; }

        /// <summary>
        /// Reads the first "major.minor" in a driver's version string, for example
        /// "4.5 (Compatibility Profile) Mesa 22.3.6"; null when there is none.
        /// </summary>
        public static KhronosVersion Parse(string version, string api)
        {
            var match = version == null ? null : VersionPattern.Match(version);
            if (match == null || !match.Success)
            {
                return null;
            }

            return new KhronosVersion(
                int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture),
                api);
        }

        public int CompareTo(KhronosVersion other)
        {
            if (other is null)
            {
                return 1;
            }

            var result = Major.CompareTo(other.Major);
            return result != 0 ? result : Minor.CompareTo(other.Minor);
        }

        public static bool operator <(KhronosVersion left, KhronosVersion right)
            => left is null ? !(right is null) : left.CompareTo(right) < 0;

        public static bool operator >(KhronosVersion left, KhronosVersion right)
            => !(left is null) && left.CompareTo(right) > 0;

        public override string ToString() => $"{Api} {Major}.{Minor}";
    }

    /// <summary>
    /// The version of the shading language a context supports.
    /// </summary>
    public class GlslVersion : KhronosVersion
    {
        public GlslVersion(int major, int minor)
            : base(major, minor, ApiGlsl)
        {
        }

        public static GlslVersion Parse(string version)
        {
            var parsed = Parse(version, ApiGlsl);
            return parsed == null ? null : new GlslVersion(parsed.Major, parsed.Minor);
        }
    }
}
