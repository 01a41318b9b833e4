/*
 * A hierarchical configuration name made of backslash-separated parts, built from either the
 * joined string or the separate parts. Both constructors reject parts that are blank or that start
 * or end with whitespace. Match compares another list of parts against this name's parts as a
 * prefix.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.AppServices
{
    public class ConfigurationName
    {
        private static bool StartsWithWhitespace(string @string)
        {
            return @string.Length > 0 && char.IsWhiteSpace(@string[0]);
        }

        private static bool EndsWithWhitespace(string @string)
        {
            return @string.Length > 0 && char.IsWhiteSpace(@string[@string.Length - 1]);
        }

        private static void ValidateParts(IReadOnlyList<string> parts, string parameterName)
        {
            for (var i = 0; i < parts.Count; i++)
            {
                var part = parts[i];

                if (string.IsNullOrWhiteSpace(part))
                {
                    throw new ArgumentException("Configuration name cannot contain empty parts.", parameterName);
                }

                if (StartsWithWhitespace(part))
                {
                    throw new ArgumentException("Configuration name cannot contain parts starting with whitespace.", parameterName);
                }

                if (EndsWithWhitespace(part))
                {
                    throw new ArgumentException("Configuration name cannot contain parts ending with whitespace.", parameterName);
                }
            }
        }

        public ConfigurationName(string fullName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fullName, nameof(fullName));

            FullName = fullName;
            // Split keeps empty entries, so a doubled, leading or trailing backslash produces an
            // empty part and the validation below throws.
            Parts = fullName.Split('\\');

            ValidateParts(Parts, nameof(fullName));
        }

        public ConfigurationName(params string[] parts)
        {
            Verify.Argument.IsNotNull(parts, nameof(parts));

            FullName = string.Join("\\", parts);
            Parts = Array.AsReadOnly(parts);

            ValidateParts(Parts, nameof(parts));
        }

        [NotNull]
        public string FullName { get; }

        [NotNull]
        public IReadOnlyList<string> Parts { get; }

        /// <summary>
        /// Returns Full when parts equals Parts, Partial when parts is a strict prefix, and Failed
        /// otherwise, comparing ordinally and case-sensitively. For the name A\B\C, the list A, B
        /// gives Partial; A, B, C gives Full; A, X or any four-part list gives Failed; an empty
        /// list gives Partial.
        /// </summary>
        public ConfigurationNameMatch Match(IReadOnlyList<string> parts)
        {
            Verify.Argument.IsNotNull(parts, nameof(parts));

            if (parts.Count > Parts.Count)
            {
                return ConfigurationNameMatch.Failed;
            }

            for (var i = 0; i < parts.Count; i++)
            {
                if (Parts[i] != parts[i])
                {
                    return ConfigurationNameMatch.Failed;
                }
            }

            if (parts.Count != Parts.Count)
            {
                return ConfigurationNameMatch.Partial;
            }

            return ConfigurationNameMatch.Full;
        }

        public static implicit operator string(ConfigurationName name) => name.FullName;

        /// <summary>
        /// Converting from a string runs the full validation, so an invalid name throws
        /// ArgumentException at the point of conversion.
        /// </summary>
        public static implicit operator ConfigurationName(string name) => new ConfigurationName(name);

        public override string ToString()
        {
            return FullName;
        }
    }
}
