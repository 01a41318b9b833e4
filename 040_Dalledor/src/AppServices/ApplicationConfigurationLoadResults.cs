using System;
using System.Collections.Generic;
namespace Dalledor.AppServices;

/// <summary>
/// Represents the result of an application configuration load operation.
/// </summary>
public class ApplicationConfigurationLoadResults
{
    private readonly IReadOnlyDictionary<IApplicationConfigurationFile, ConfigurationFileLoadResult> _resultsByFile;
    private readonly IReadOnlyDictionary<string, ConfigurationFileLoadResult> _resultsByFileId;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationConfigurationLoadResults"/> class.
    /// </summary>
    /// <param name="results">
    /// The raw results.
    /// </param>
    public ApplicationConfigurationLoadResults(IReadOnlyDictionary<IApplicationConfigurationFile, ConfigurationFileLoadResult> results)
    {
        Verify.Argument.IsNotNull(results);

        // The dictionary is kept by reference, so the caller must not change it afterwards.
        _resultsByFile = results;

        // Ids are unique when the configuration was validated; otherwise the last file with a
        // given Id wins.
        var resultsById = new Dictionary<string, ConfigurationFileLoadResult>();
        foreach (var item in results)
        {
            // The Id is read once here, so a later Id change on a file does not affect lookups by
            // Id.
            resultsById[item.Key.Id] = item.Value;
        }
        _resultsByFileId = resultsById;
    }

    /// <summary>
    /// Returns the result of the load operation with the specified file id.
    /// </summary>
    /// <param name="fileId">
    /// The file id.
    /// </param>
    /// <returns>
    /// The result of the load operation.
    /// </returns>
    public ConfigurationFileLoadResult this[string fileId] =>
        _resultsByFileId.TryGetValue(fileId, out var result)
        ? result
        : ConfigurationFileLoadResult.NotAvailable;

    /// <summary>
    /// Returns the result of the load operation with the specified file.
    /// </summary>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <returns>
    /// The result of the load operation.
    /// </returns>
    public ConfigurationFileLoadResult this[IApplicationConfigurationFile file] =>
        _resultsByFile.TryGetValue(file, out var result)
        ? result
        : ConfigurationFileLoadResult.NotAvailable;
}
