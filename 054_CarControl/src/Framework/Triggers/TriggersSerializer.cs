/*
 * Converts triggers to and from object storage: Load rebuilds each trigger from a "Triggers"
 * child, and Save writes that same layout back. Each trigger node carries an Id attribute, an
 * IsEnabled parameter and optional Metadata, TriggerActivator, Conditions and Actions children.
 * Activators, conditions and actions are rebuilt by looking up the factory whose name Save wrote,
 * loading a default configuration from the node and asking the factory for the object. The trigger
 * itself is assembled by the injected trigger factory.
 */
namespace CarControl.Framework.Triggers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using global::Dalledor;

  using global::Dalledor.Storage;

  /// <summary>
  ///   Defines the <see cref="TriggersSerializer" />.
  /// </summary>
  public sealed class TriggersSerializer
  {
    /// <summary>
    /// Attribute that holds the value of every parameter written and read here, so Load and Save
    /// must agree on it.
    /// </summary>
    private const string ValueAttributeName = "Value";

    public TriggersSerializer([NotNull] ITriggerFactory triggerFactory,
      [NotNull] ActivatorFactoriesRepository activatorsRepository,
      [NotNull] ConditionFactoriesRepository conditionFactoriesRepository,
      [NotNull] ActionFactoriesRepository actionFactoriesRepository)
    {
      Verify.Argument.IsNotNull(triggerFactory, nameof(triggerFactory));
      Verify.Argument.IsNotNull(activatorsRepository, nameof(activatorsRepository));
      Verify.Argument.IsNotNull(conditionFactoriesRepository, nameof(conditionFactoriesRepository));
      Verify.Argument.IsNotNull(actionFactoriesRepository, nameof(actionFactoriesRepository));

      TriggerFactory = triggerFactory;
      ActivatorFactoriesRepository = activatorsRepository;
      ConditionFactoriesRepository = conditionFactoriesRepository;
      ActionFactoriesRepository = actionFactoriesRepository;
    }

    /// <summary>
    ///   Gets the trigger factory.
    /// </summary>
    [NotNull]
    private ITriggerFactory TriggerFactory { get; }

    /// <summary>
    ///   Gets the activator factories repository.
    /// </summary>
    [NotNull]
    private ActivatorFactoriesRepository ActivatorFactoriesRepository { get; }

    /// <summary>
    ///   Gets the condition factories repository.
    /// </summary>
    [NotNull]
    private ConditionFactoriesRepository ConditionFactoriesRepository { get; }

    /// <summary>
    ///   Gets the action factories repository.
    /// </summary>
    [NotNull]
    private ActionFactoriesRepository ActionFactoriesRepository { get; }

    /// <summary>
    ///   Retrieves the list of triggers from the storage.
    /// </summary>
    /// <param name="reader">
    ///   The storage, with the triggers definitions to retrieve.
    /// </param>
    /// <returns>
    ///   The list of deserialized triggers.
    /// </returns>
    public IReadOnlyList<ITrigger> Load(IObjectStorageReader reader)
    {
      Verify.Argument.IsNotNull(reader, nameof(reader));

      // A missing "Triggers" node is not an error: Save writes none for an empty collection, so
      // Load returns an empty array.
      IObjectStorageReader triggerStorages = reader.TryGetChildStorage("Triggers");
      ITrigger[] triggers = default;
      if (triggerStorages != null)
      {
        // Select is lazy; the ToArray below runs every factory inside this call, so any exception
        // surfaces from Load itself.
        triggers = triggerStorages.GetChildStorages().Select(triggerStorage =>
        {
          // A node without an Id gets a fresh GUID, so such a trigger gets a different id on each
          // load until it is saved.
          var id = triggerStorage.TryReadAttribute<string>("Id") ?? Guid.NewGuid().ToString();
          // IsEnabled defaults to true when the parameter is absent.
          bool isEnabled = triggerStorage.TryReadParameter<bool>("IsEnabled", ValueAttributeName, true);
          IObjectStorageReader metadataStorage = triggerStorage.TryGetChildStorage("Metadata");
          TriggerMetadata triggerMetadata;
          if (metadataStorage != null)
          {
            // A missing Name or Comment becomes an empty string, which TriggerMetadata accepts.
            var name = metadataStorage.TryReadParameter<string>("Name", ValueAttributeName, string.Empty);
            var comment = metadataStorage.TryReadParameter<string>("Comment", ValueAttributeName, string.Empty);
            triggerMetadata = new TriggerMetadata(name, comment);
          }
          else
          {
            // Without a Metadata node, the trigger factory receives null metadata.
            triggerMetadata = null;
          }

          IObjectStorageReader activatorStorage = triggerStorage.TryGetChildStorage("TriggerActivator");
          var activatorName = activatorStorage?.ReadAttribute<string>("Name");
          // The factory is looked up by the name Save wrote from Activator.Factory.Name; a missing
          // node or an unknown name yields null.
          IActivatorFactory activatorFactory = activatorStorage != null
            ? ActivatorFactoriesRepository.FindByName(activatorName)
            : null;
          IActivator activator;
          if (activatorFactory != null)
          {
            IActivatorConfiguration config = activatorFactory.CreateDefaultConfiguration();
            // The configuration starts from the factory's defaults and is then loaded from the
            // activator node.
            config.Load(activatorStorage);
            activator = activatorFactory.CreateActivator(config);
          }
          else
          {
            // With no usable activator, the trigger still loads, using the factory registered for
            // NeverTriggerActivatorFactory with its default configuration.
            IActivatorFactory neverTriggerActivatorFactory =
              ActivatorFactoriesRepository.FindByType(typeof(NeverTriggerActivatorFactory));
            if (neverTriggerActivatorFactory == null)
            {
              // Without that fallback factory in the repository, the whole Load fails rather than
              // yielding a trigger without an activator.
              throw new InvalidOperationException("NeverTriggerActivatorFactory not found.");
            }

            activator = neverTriggerActivatorFactory.CreateActivator(neverTriggerActivatorFactory.CreateDefaultConfiguration());
          }

          IObjectStorageReader conditionStorages = triggerStorage.TryGetChildStorage("Conditions");

          var conditions = new List<ICondition>();
          if (conditionStorages != null)
          {
            foreach (IObjectStorageReader conditionStorage in conditionStorages.GetChildStorages())
            {
              // Each condition node is named after its factory; nodes whose name matches no
              // registered factory are skipped without notice, so they are dropped on the next
              // Save.
              IConditionFactory conditionFactory = ConditionFactoriesRepository.FindByName(conditionStorage.Name);
              if (conditionFactory != null)
              {
                IConditionConfiguration config = conditionFactory.CreateDefaultConfiguration();
                config.Load(conditionStorage);
                conditions.Add(conditionFactory.CreateCondition(config));
              }
            }
          }

          // Create and load the actions and add them to the trigger.
          var actions = new List<IAction>();
          IObjectStorageReader actionStorages = triggerStorage.TryGetChildStorage("Actions");
          if (actionStorages != null)
          {
            foreach (IObjectStorageReader actionStorage in actionStorages.GetChildStorages())
            {
              // Actions follow the same pattern: unknown factory names are dropped, and the known
              // ones keep the order in which GetChildStorages returns them.
              IActionFactory actionFactory = ActionFactoriesRepository.FindByName(actionStorage.Name);
              if (actionFactory != null)
              {
                IActionConfiguration config = actionFactory.CreateDefaultConfiguration();
                config.Load(actionStorage);
                actions.Add(actionFactory.CreateAction(config));
              }
            }
          }

          // The id is passed through so it survives a save and reload round trip.
          ITrigger createTrigger = TriggerFactory.CreateTrigger(
            triggerMetadata,
            activator,
            conditions,
            actions,
            id);
          // IsEnabled is applied after creation, overriding whatever the factory set.
          createTrigger.IsEnabled = isEnabled;
          return createTrigger;
        }).ToArray();
      }
      else
      {
        triggers = new ITrigger[0];
      }

      return triggers;
    }

    /// <summary>
    ///   Saves the trigger list to the storage.
    /// </summary>
    /// <param name="triggers">
    ///   The list of triggers to save.
    /// </param>
    /// <param name="writer">
    ///   The storage to write the triggers definitions in.
    /// </param>
    public void Save(IReadOnlyCollection<ITrigger> triggers, IObjectStorageWriter writer)
    {
      Verify.Argument.IsNotNull(triggers, nameof(triggers));
      Verify.Argument.IsNotNull(writer, nameof(writer));
      // An empty collection writes nothing at all, not even an empty "Triggers" node; Load treats
      // that as no triggers.
      if (triggers.Count == 0)
      {
        return;
      }

      IObjectStorageWriter arrayWriter = writer.BeginChildObject("Triggers");
      foreach (ITrigger trigger in triggers)
      {
        if (trigger == null)
        {
          continue;
        }

        // Each trigger gets its own child; Load reads every child of "Triggers" regardless of its
        // name.
        IObjectStorageWriter storage = arrayWriter.BeginChildObject("Trigger");
        storage.WriteAttribute("Id", trigger.Id);
        storage.WriteParameter("IsEnabled", ValueAttributeName, trigger.IsEnabled);
        // Metadata is optional; omitting it makes Load pass null metadata back to the trigger
        // factory.
        if (trigger.Metadata != null)
        {
          IObjectStorageWriter metadataWriter = storage.BeginChildObject("Metadata");
          metadataWriter.WriteParameter("Name", ValueAttributeName, trigger.Metadata.Name);
          metadataWriter.WriteParameter("Comment", ValueAttributeName, trigger.Metadata.Comment);
          storage.EndChildObject(metadataWriter);
        }

        if (trigger.Activator != null)
        {
          IObjectStorageWriter activatorStorage = storage.BeginChildObject("TriggerActivator");
          // The factory name is the key Load uses to find the activator factory again.
          activatorStorage.WriteAttribute("Name", trigger.Activator.Factory.Name);
          trigger.Activator.Configuration.Save(activatorStorage);
          storage.EndChildObject(activatorStorage);
        }

        // A null or empty condition list writes no Conditions node; Load then creates an empty
        // list.
        if (trigger.Conditions != null && trigger.Conditions.Count != 0)
        {
          IObjectStorageWriter conditionsWriter = storage.BeginChildObject("Conditions");
          foreach (ICondition condition in trigger.Conditions)
          {
            // The child node is named after the condition's factory, which Load reads back from
            // the node's Name.
            IObjectStorageWriter conditionStorage = conditionsWriter.BeginChildObject(condition.Factory.Name);
            condition.Configuration.Save(conditionStorage);
            conditionsWriter.EndChildObject(conditionStorage);
          }

          storage.EndChildObject(conditionsWriter);
        }

        if (trigger.Actions != null && trigger.Actions.Count != 0)
        {
          IObjectStorageWriter actionsWriter = storage.BeginChildObject("Actions");
          foreach (IAction action in trigger.Actions)
          {
            // Actions use the same naming rule as conditions, so each action can be matched to its
            // factory on load.
            IObjectStorageWriter actionStorage = actionsWriter.BeginChildObject(action.Factory.Name);
            action.Configuration.Save(actionStorage);
            actionsWriter.EndChildObject(actionStorage);
          }

          storage.EndChildObject(actionsWriter);
        }

        arrayWriter.EndChildObject(storage);
      }

      writer.EndChildObject(arrayWriter);
    }
  }
}
