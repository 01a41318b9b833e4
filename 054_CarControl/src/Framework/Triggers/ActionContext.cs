namespace CarControl.Framework.Triggers
{
    using System.Collections.Generic;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Контекст выполнения действия. Содержит метаданные.
    /// </summary>
    public sealed class ActionContext : IActionContext
    {
        /// <summary>
        /// Инициализирует контекст выполнения действия переданной конфигурацией.
        /// </summary>
        /// <param name="metadata">Метаданные действия.</param>
        public ActionContext(IReadOnlyDictionary<string, object> metadata)
        {
            // Metadata cannot be null, so readers can query it without a null check; it may still
            // be empty.
            Argument.IsNotNull(metadata, nameof(metadata));
            this.Metadata = metadata;
        }

        /// <summary>
        /// Метаданные срабатываний.
        /// </summary>
        public IReadOnlyDictionary<string, object> Metadata { get; }
    }
}
