namespace CarControl.Framework.Triggers
{
  using System.Collections.Generic;

  using global::Dalledor;

  using global::Dalledor.AppServices;

  using global::Dalledor.Storage;

  /// <summary>
  ///   The triggers manager class.
  ///   Defines the <see cref="TriggersConfiguration" />.
  ///   Implements the serializable configuration interface.
  /// </summary>
  /// <seealso cref="ISerializableConfiguration" />
  public sealed class TriggersConfiguration : ISerializableConfiguration
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="TriggersConfiguration" /> class.
    /// </summary>
    /// <param name="triggerRepository">
    ///   The trigger repository.
    /// </param>
    /// <param name="triggersSerializer">
    ///   The triggers serializer.
    /// </param>
    public TriggersConfiguration([NotNull] ITriggerRepository triggerRepository,
      [NotNull] TriggersSerializer triggersSerializer)
    {
      // Both dependencies must be non-null; load, save and defaults use them without further
      // checks.
      Verify.Argument.IsNotNull(triggerRepository, nameof(triggerRepository));
      Verify.Argument.IsNotNull(triggersSerializer, nameof(triggersSerializer));
      TriggerRepository = triggerRepository;
      TriggersSerializer = triggersSerializer;
    }

    /// <summary>
    ///   Gets the configuration name.
    /// </summary>
    [NotNull]
    public ConfigurationName Name { get; } = new ConfigurationName("CoreModules", "TriggersConfiguration");

    /// <summary>
    ///   Gets TriggerRepository.
    /// </summary>
    [NotNull]
    private ITriggerRepository TriggerRepository { get; }

    /// <summary>
    ///   Gets the trigger serializer.
    /// </summary>
    [NotNull]
    private TriggersSerializer TriggersSerializer { get; }

    /// <summary>
    ///   Loads the configuration from the pointed storage.
    /// </summary>
    /// <param name="reader">
    ///   The reader with the configuration to read from.
    /// </param>
    public void Load(IObjectStorageReader reader)
    {
      Verify.Argument.IsNotNull(reader, nameof(reader));
      // Assigning the collection disposes the triggers it replaces and raises TriggersChanged.
      TriggerRepository.Collection = TriggersSerializer.Load(reader);
    }

    /// <summary>
    ///   Saves the configuration to the pointed storage.
    /// </summary>
    /// <param name="writer">
    ///   The writer with the configuration to store in.
    /// </param>
    public void Save(IObjectStorageWriter writer)
    {
      Verify.Argument.IsNotNull(writer, nameof(writer));
      TriggersSerializer.Save(TriggerRepository.Collection, writer);
    }

    /// <summary>
    ///   Sets the default values.
    /// </summary>
    public void SetDefaults()
    {
      // Resetting to an empty list disposes every current trigger.
      TriggerRepository.Collection = new List<ITrigger>(0);
    }
  }
}
