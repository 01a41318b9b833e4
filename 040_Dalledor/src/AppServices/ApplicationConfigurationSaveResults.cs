using System;
using System.Collections.Generic;
namespace Dalledor.AppServices;

/// <summary>
/// Represents the result of an application configuration save operation.
/// </summary>
public class ApplicationConfigurationSaveResults
{
    private readonly IReadOnlyDictionary<IApplicationConfigurationFile, ConfigurationFileSaveResult> _resultsByFile;
    private readonly IReadOnlyDictionary<string, ConfigurationFileSaveResult> _resultsByFileId;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationConfigurationSaveResults"/> class.
    /// </summary>
    /// <param name="results">
    /// The raw results.
    /// </param>
    public ApplicationConfigurationSaveResults(IReadOnlyDictionary<IApplicationConfigurationFile, ConfigurationFileSaveResult> results)
    {
        Verify.Argument.IsNotNull(results);

        // The dictionary is kept by reference, so the caller must not change it afterwards.
        _resultsByFile = results;

        // Ids are unique when the configuration was validated; otherwise the last file with a
        // given Id wins.
        var resultsById = new Dictionary<string, ConfigurationFileSaveResult>();
        foreach (var item in results)
        {
            // Files without an entry, whether filtered out or missing on disk, fall back to
            // NotAvailable in the indexers.
            resultsById[item.Key.Id] = item.Value;
        }
        _resultsByFileId = resultsById;
    }

    /// <summary>
    /// Returns the result of the save operation with the specified file id.
    /// </summary>
    /// <param name="fileId">
    /// The file id.
    /// </param>
    /// <returns>
    /// The result of the save operation.
    /// </returns>
    public ConfigurationFileSaveResult this[string fileId] =>
        _resultsByFileId.TryGetValue(fileId, out var result)
        ? result
        : ConfigurationFileSaveResult.NotAvailable;

    /// <summary>
    /// Returns the result of the save operation with the specified file.
    /// </summary>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <returns>
    /// The result of the save operation.
    /// </returns>
    public ConfigurationFileSaveResult this[IApplicationConfigurationFile file] =>
        _resultsByFile.TryGetValue(file, out var result)
        ? result
        : ConfigurationFileSaveResult.NotAvailable;
}
