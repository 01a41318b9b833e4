/*
 * Holds a fixed list of configuration file objects. The constructor builds it by passing the given
 * sequence through ValidateFiles, which keeps the input order. Validation rejects a null entry,
 * the same entry given twice, or two entries that share an Id.
 */
using System;
using System.Collections.Generic;
namespace Dalledor.AppServices;

/// <summary>
/// Represents an application's configuration.
/// </summary>
public class ApplicationConfiguration : IApplicationConfiguration
{
    private static IReadOnlyList<IApplicationConfigurationFile> ValidateFiles(IEnumerable<IApplicationConfigurationFile> files)
    {
        Verify.Argument.IsNotNull(files);

        var validatedFiles = new List<IApplicationConfigurationFile>();

        var ids = new HashSet<string>();
        // Repeated entries are caught here, before the Id check, so an entry listed twice is
        // reported as a duplicate entry rather than as a duplicate id.
        var files2 = new HashSet<IApplicationConfigurationFile>();

        foreach (var file in files)
        {
            if (file == null)
                throw new ArgumentException("Null entries are not allowed.", nameof(files));

            if (!files2.Add(file))
                throw new ArgumentException("Duplicate entries are not allowed.", nameof(files));

            // A null Id passes once, because HashSet accepts a single null; a second null Id is
            // treated as a duplicate.
            if (!ids.Add(file.Id))
                throw new ArgumentException("Entries with duplicate ids are not allowed.", nameof(files));

            validatedFiles.Add(file);
        }
        // The first bad entry throws before anything is returned, so Files is never set to a
        // partial list.
        return validatedFiles.AsReadOnly();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationConfiguration"/> class.
    /// </summary>
    /// <param name="files">
    /// The collection of application's configuration files.
    /// </param>
    public ApplicationConfiguration(IEnumerable<IApplicationConfigurationFile> files)
    {
        Files = ValidateFiles(files);
    }

    /// <inheritdoc/>
    [NotNull]
    public IReadOnlyList<IApplicationConfigurationFile> Files { get; }
}
