namespace Recar2.Algorithms.Settings;

using Dalledor.Setup.Settings;
using Dalledor.Storage;

/// <summary>
/// Type-independent contract, so UI and storage code can handle any algorithm's settings without
/// knowing its parameter type; Save and Load take caller-provided storage.
/// </summary>
public interface IAlgorithmSettings
{
    /// <summary>
    /// List of settings as one per exposed algorithm parameter for use by UI
    /// </summary>
    IReadOnlyList<ISetting> Settings { get; }

    /// <summary>
    /// Sets all parameters to values defined by algorithm itself
    /// </summary>
    void SetDefaults();

    /// <summary>
    /// Writes parameters to some storage
    /// </summary>
    void Save(IObjectStorageWriter writer);

    /// <summary>
    /// Reads parameters from some storage
    /// </summary>
    void Load(IObjectStorageReader reader);
}
