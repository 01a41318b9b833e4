using System.Collections.Generic;
using CarControl.Framework.Triggers;
using Dalledor;



namespace CarControl.Framework
{
	/// <summary>
	/// Represents a repository of trigger templates.
	/// </summary>
	public sealed class TriggerTemplatesRepository : ITriggerTemplatesRepository
	{
		/// <summary>
		/// Gets the list of loaded trigger templates.
		/// </summary>
		public IReadOnlyList<TriggerTemplate> TriggerTemplates => _templates;

		/// <summary>
		/// Holds only templates that parsed; a name whose activator failed gives null from
		/// FindByName.
		/// </summary>
		private readonly IDictionary<string, TriggerTemplate> _templatesByName;
		private readonly List<TriggerTemplate> _templates;
		private readonly IReadOnlyList<ITriggerTemplateDefinition> _templateDefinitions;
		private readonly TriggerTemplateParser _templateParser;


		/// <summary>
		/// Initializes a new instance of the <see cref="TriggerTemplatesRepository"/> class.
		/// </summary>
		/// <param name="templateCompiler">The trigger template compiler.</param>
		/// <param name="templateDefinitions">List of trigger template definitions.</param>
		public TriggerTemplatesRepository (TriggerTemplateParser templateCompiler, IReadOnlyList<ITriggerTemplateDefinition> templateDefinitions)
		{
			Verify.Argument.IsNotNull(templateCompiler, nameof(templateCompiler));
			Verify.Argument.IsNotNull(templateDefinitions, nameof(templateDefinitions));

			_templateDefinitions = templateDefinitions;
			_templateParser = templateCompiler;

			// Capacity is sized to the definitions, which is the upper bound on how many templates
			// can load.
			_templatesByName = new Dictionary<string, TriggerTemplate>(templateDefinitions.Count);
			_templates = new List<TriggerTemplate>(templateDefinitions.Count);

			InitializeTemplates();
		}

		/// <summary>
		/// Finds a trigger template by its name.
		/// </summary>
		/// <param name="name">Name of the trigger template.</param>
		/// <returns>The found trigger template, or null if not found.</returns>
		public TriggerTemplate FindByName (string name)
		{
			_templatesByName.TryGetValue(name, out TriggerTemplate template);
			return template;
		}

		/// <summary>
		/// Initializes trigger templates by compiling the provided trigger template definitions.
		/// </summary>
		private void InitializeTemplates ()
		{
			_templatesByName.Clear();
			_templates.Clear();

			foreach (var definition in _templateDefinitions)
			{
				// Duplicate definition names throw and stop construction, even when the earlier
				// one failed to parse.
				Verify.Argument.IsFalse(_templatesByName.ContainsKey(definition.Name), nameof(_templateDefinitions), $"Trigger template '{definition.Name}' already registered.");

				// Definitions that fail to parse are skipped, so TriggerTemplates can be shorter
				// than the definition list.
				if (_templateParser.TryParse(definition, out var template))
				{
					_templatesByName[definition.Name] = template;
					_templates.Add(template);
				}
			}
		}
	}
}
