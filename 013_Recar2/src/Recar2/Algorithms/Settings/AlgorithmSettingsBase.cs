using Dalledor;
using Dalledor.Setup.Settings;
using Dalledor.Storage;

namespace Recar2.Algorithms.Settings;

/// <summary>Provides base class for algorithm settings.</summary>
/// <typeparam name="T">The type of structure defining algorithm settings.</typeparam>
public abstract class AlgorithmSettingsBase<T> : IAlgorithmSettings<T> where T : class
{
    /// <summary>Gets the current channel mode.</summary>
    /// <value>The channel mode value.</value>
    protected VideoChannelMode VideoChannelMode { get; }

    /// <summary>Gets the settings.</summary>
    /// <value>The settings list.</value>
    public IReadOnlyList<ISetting> Settings { get; protected set; } = default!;

    /// <summary>Sets the default settings.</summary>
    public virtual void SetDefaults()
    {
        // Settings is assigned by the derived constructor; calling this before that runs the loop
        // over a null list.
        foreach (var setting in this.Settings)
        {
            setting.SetDefault();
        }
    }

    /// <summary>Saves the settings.</summary>
    /// <param name="writer">The object storage writer.</param>
    public virtual void Save(IObjectStorageWriter writer)
    {
        Verify.Argument.IsNotNull(writer, nameof(writer));

        // Each setting writes its own entry, so the stored order follows the order of the Settings
        // list.
        foreach (var setting in this.Settings)
        {
            setting.SaveToConfig(writer);
        }
    }

    /// <summary>Loads the settings.</summary>
    /// <param name="reader">The object storage reader.</param>
    public virtual void Load(IObjectStorageReader reader)
    {
        Verify.Argument.IsNotNull(reader, nameof(reader));

        // Settings the reader has no entry for are left to LoadFromConfig; nothing here resets
        // them first.
        foreach (var setting in this.Settings)
        {
            setting.LoadFromConfig(reader);
        }
    }

    /// <summary>Copies settings from this algorithm settings instance into another.</summary>
    /// <param name="target">Algorithm settings instance to be updated.</param>
    public void CopyTo(AlgorithmSettingsBase<T> target)
    {
        Verify.Argument.IsNotNull(target, nameof(target));

        // Copying onto itself is skipped, so a snapshot is never fetched back into the instance it
        // came from.
        if (target != this)
        {
            // The copy goes through a parameter snapshot, so the target applies its own rules in
            // Fetch, including skipping read-only settings.
            var parameters = this.GetSnapshot();
            target.Fetch(parameters);
        }
    }

    /// <summary>Returns current algorithm settings.</summary>
    /// <returns>Algorithm settings.</returns>
    public abstract T GetSnapshot();

    /// <summary>Applies specified algorithm parameters to these settings.</summary>
    /// <param name="parameters">New algorithm settings.</param>
    public abstract void Fetch(T parameters);
}
