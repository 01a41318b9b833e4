using Dalledor;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Описание экземпляра триггера, который будет создаваться функционалом триггерной
    /// системы. 
    /// 
    /// Объект обладает способностью проверить доступность описываемого им
    /// триггера.
    /// </summary>
    public interface ITriggerTemplateDefinition
    {
        /// <summary>
        /// Template name, used when looking templates up by name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Объект описывает настройки метаданных описываемого им триггера.
        /// </summary>
        [NotNull]
        TriggerMetadataTemplate Metadata { get; }

        /// <summary>
        /// Объект описывает настройки инициатора описываемого им триггера.
        /// </summary>
        [NotNull]
        TriggerTemplateItemDefinition Activator { get; }

        /// <summary>
        /// Объект описывает настройки условий описываемого им триггера.
        /// </summary>
        [NotNull]
        TriggerTemplateItemsDefinitionsCollection Conditions { get; }

        /// <summary>
        /// Объект описывает настройки действий описываемого им триггера.
        /// </summary>
        [NotNull]
        TriggerTemplateItemsDefinitionsCollection Actions { get; }
    }
}
