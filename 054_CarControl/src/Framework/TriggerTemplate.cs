using System.Collections.Generic;
using CarControl.DataStorage;
using CarControl.Framework.Triggers;
using Dalledor;



namespace CarControl.Framework
{
	/// <summary>
	/// Represents a template configuration.
	/// </summary>
	public sealed class TemplateConfiguration
	{
		/// <summary>
		/// Gets the factory name associated with this template configuration.
		/// </summary>
		public string FactoryName { get; }

		/// <summary>
		/// Gets the configuration contained in this template.
		/// </summary>
		public IConfiguration Configuration { get; }


		/// <summary>
		/// The configuration object is held by reference, not copied, so whoever holds this can
		/// still change its properties.
		/// </summary>
		public TemplateConfiguration (string factoryName, IConfiguration configuration)
		{
			Verify.Argument.IsNotNull(configuration, nameof(configuration));
			Verify.Argument.IsNeitherNullNorWhitespace(factoryName, nameof(factoryName));

			FactoryName = factoryName;
			Configuration = configuration;
		}
	}

	/// <summary>
	/// Represents a trigger template containing activator, conditions, and actions.
	/// </summary>
	public sealed class TriggerTemplate : IIdentifiable<string>
	{
		/// <summary>
		/// Gets the ID of the trigger template.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// Gets the metadata associated with the trigger template.
		/// </summary>
		[NotNull]
		public TriggerMetadataTemplate Metadata { get; }

		/// <summary>
		/// Gets the activator configuration for this trigger template.
		/// </summary>
		[NotNull]
		public TemplateConfiguration Activator { get; }

		/// <summary>
		/// Gets the list of conditions for this trigger template.
		/// </summary>
		[NotNull]
		public IReadOnlyList<TemplateConfiguration> Conditions { get; }

		/// <summary>
		/// Gets the list of actions for this trigger template.
		/// </summary>
		[NotNull]
		public IReadOnlyList<TemplateConfiguration> Actions { get; }


		/// <summary>
		/// The activator is not null-checked here, even though the property is marked NotNull.
		/// </summary>
		public TriggerTemplate (string id, TriggerMetadataTemplate metadata, TemplateConfiguration activator, IReadOnlyList<TemplateConfiguration> conditions, IReadOnlyList<TemplateConfiguration> actions)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));
			Verify.Argument.IsNotNull(metadata, nameof(metadata));
			Verify.Argument.IsNotNull(conditions, nameof(conditions));
			Verify.Argument.IsNotNull(actions, nameof(actions));

			Id = id;
			Metadata = metadata;
			Activator = activator;
			Conditions = conditions;
			Actions = actions;
		}
	}

	/// <summary>
	/// Parses trigger templates into <see cref="TriggerTemplate"/> instances.
	/// </summary>
	public sealed class TriggerTemplateParser
	{
		/// <summary>
		/// Keyed by template definition name, so later definitions with the same name reuse the
		/// first parsed template and their own content is ignored.
		/// </summary>
		private readonly IDictionary<string, TriggerTemplate> _cache;

		[NotNull]
		private ActivatorFactoriesRepository ActivatorFactoriesRepository { get; }

		[NotNull]
		private ConditionFactoriesRepository ConditionFactoriesRepository { get; }

		[NotNull]
		private ActionFactoriesRepository ActionFactoriesRepository { get; }


		/// <summary>
		/// Initializes a new instance of the <see cref="TriggerTemplateParser"/> class.
		/// </summary>
		/// <param name="activatorFactoriesRepository">Repository of activator factories.</param>
		/// <param name="conditionFactoriesRepository">Repository of condition factories.</param>
		/// <param name="actionFactoriesRepository">Repository of action factories.</param>
		public TriggerTemplateParser (ActivatorFactoriesRepository activatorFactoriesRepository, ConditionFactoriesRepository conditionFactoriesRepository, ActionFactoriesRepository actionFactoriesRepository)
		{
			Verify.Argument.IsNotNull(activatorFactoriesRepository, nameof(activatorFactoriesRepository));
			Verify.Argument.IsNotNull(conditionFactoriesRepository, nameof(conditionFactoriesRepository));
			Verify.Argument.IsNotNull(actionFactoriesRepository, nameof(actionFactoriesRepository));

			ActivatorFactoriesRepository = activatorFactoriesRepository;
			ConditionFactoriesRepository = conditionFactoriesRepository;
			ActionFactoriesRepository = actionFactoriesRepository;

			_cache = new Dictionary<string, TriggerTemplate>();
		}


		/// <summary>
		/// Attempts to parse an <see cref="TriggerTemplate"/> from the provided trigger template definition.
		/// </summary>
		/// <param name="templateDefinition">The trigger template definition.</param>
		/// <param name="triggerTemplate">When successful, contains the parsed trigger template.</param>
		/// <returns>True if successful; false otherwise.</returns>
		public bool TryParse (ITriggerTemplateDefinition templateDefinition, out TriggerTemplate triggerTemplate)
		{
			Verify.Argument.IsNotNull(templateDefinition, nameof(templateDefinition));

			// A cache hit returns true right away, with no reparsing.
			if (_cache.TryGetValue(templateDefinition.Name, out triggerTemplate))
			{
				return true;
			}
			// Only the activator decides success; a missing activator factory makes the whole
			// template fail.
			if (TryParseActivator(templateDefinition, out var activator))
			{
				// Conditions and actions whose factories can't be found are dropped silently, so
				// the template may end up with empty lists, never null ones.
				TryParseConditions(templateDefinition, out var conditions);
				TryParseActions(templateDefinition, out var actions);

				triggerTemplate = new TriggerTemplate(templateDefinition.Name, templateDefinition.Metadata, activator, conditions, actions);

				// Only successful parses are cached, so a failed definition is parsed again on
				// every call.
				_cache[templateDefinition.Name] = triggerTemplate;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Attempts to parse an activator from the provided trigger template definition.
		/// </summary>
		/// <param name="triggerTemplateDefinition">The trigger template definition.</param>
		/// <param name="triggerActivatorConfiguration">When successful, contains the template configuration.</param>
		/// <returns>True if successful; false otherwise.</returns>
		private bool TryParseActivator (ITriggerTemplateDefinition triggerTemplateDefinition, out TemplateConfiguration triggerActivatorConfiguration)
		{
			// A name with no matching factory gives null here, which ends up as a false result.
			var activatorFactory = ActivatorFactoriesRepository?.FindByName(triggerTemplateDefinition.Activator.Name);

			IActivatorConfiguration activatorConfiguration = activatorFactory?.CreateDefaultConfiguration();
			if (activatorConfiguration == null)
			{
				triggerActivatorConfiguration = null;
				return false;
			}
			// Definition properties override the factory defaults; an unknown property name throws
			// rather than returning false.
			activatorConfiguration = SetProperties(activatorConfiguration, triggerTemplateDefinition.Activator.Properties);

			triggerActivatorConfiguration = new TemplateConfiguration(activatorFactory.Name, activatorConfiguration);

			return true;
		}

		/// <summary>
		/// Attempts to parse conditions from the provided trigger template definition.
		/// </summary>
		/// <param name="triggerTemplateDefinition">The trigger template definition.</param>
		/// <param name="conditions">When successful, contains the template configuration.</param>
		/// <returns>True if successful; false otherwise.</returns>
		private bool TryParseConditions (ITriggerTemplateDefinition triggerTemplateDefinition, out IReadOnlyList<TemplateConfiguration> conditions)
		{
			conditions = null;

			var conditionConfigurations = new List<TemplateConfiguration>();
			foreach (var conditionDefinition in triggerTemplateDefinition.Conditions)
			{
				var conditionFactory = ConditionFactoriesRepository?.FindByName(conditionDefinition.Name);

				IConditionConfiguration conditionConfiguration = conditionFactory?.CreateDefaultConfiguration();
				if (conditionConfiguration != null)
				{
					conditionConfiguration = SetProperties(conditionConfiguration, conditionDefinition.Properties);

					var configuration = new TemplateConfiguration(conditionFactory.Name, conditionConfiguration);

					conditionConfigurations.Add(configuration);
				}
			}
			conditions = conditionConfigurations;

			// The result is false when nothing parsed, but the list is still set and TryParse
			// ignores the result.
			return conditionConfigurations.Count != 0;
		}

		/// <summary>
		/// Attempts to parse actions from the provided trigger template definition.
		/// </summary>
		/// <param name="triggerTemplateDefinition">The trigger template definition.</param>
		/// <param name="actions">When successful, contains the template configuration.</param>
		/// <returns>True if successful; false otherwise.</returns>
		private bool TryParseActions (ITriggerTemplateDefinition triggerTemplateDefinition, out IReadOnlyList<TemplateConfiguration> actions)
		{
			actions = null;

			var actionConfigurations = new List<TemplateConfiguration>();
			foreach (var actionDefinition in triggerTemplateDefinition.Actions)
			{
				var actionFactory = ActionFactoriesRepository?.FindByName(actionDefinition.Name);

				IActionConfiguration actionConfiguration = actionFactory?.CreateDefaultConfiguration();

				if (actionConfiguration != null)
				{
					actionConfiguration = SetProperties(actionConfiguration, actionDefinition.Properties);

					var configuration = new TemplateConfiguration(actionFactory.Name, actionConfiguration);

					actionConfigurations.Add(configuration);
				}
			}
			actions = actionConfigurations;

			return actionConfigurations.Count != 0;
		}

		/// <summary>
		/// Sets properties on an object using reflection based on the provided property dictionary.
		/// </summary>
		/// <typeparam name="T">The type of the object.</typeparam>
		/// <param name="obj">The object to set properties on.</param>
		/// <param name="prop">The dictionary containing property keys and values.</param>
		/// <returns>The object with properties set.</returns>
		private static T SetProperties<T> (T obj, IReadOnlyDictionary<string, object> prop)
		{
			if (prop != null)
			{
				object config = obj;
				// Each key must name a public property with a setter on the configuration's
				// runtime type. A missing name gives a NullReferenceException, and a value of the
				// wrong type makes SetValue throw.
				foreach (var propKey in prop)
				{
					config.GetType().GetProperty(propKey.Key).SetValue(config, propKey.Value);
				}
				// The cast back keeps T as it was; for reference types the same instance has been
				// changed in place.
				obj = (T) config;
			}
			return obj;
		}
	}
}
