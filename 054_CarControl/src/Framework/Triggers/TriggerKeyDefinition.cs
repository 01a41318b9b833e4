using Dalledor.Localization;
using Dalledor.Verify;
using CarControl.DataStorage;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Определение ключа.
    /// </summary>
    public class TriggerKeyDefinition : ITriggerKeyDefinition
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="displayName">Отображаемое имя.</param>
        /// <param name="description">Описание.</param>
        /// <param name="userNameKey">Пользовательское имя ключа.</param>
        public TriggerKeyDefinition(string id, IStringSource displayName, IStringSource description, string userNameKey)
        {
            // Only the id is validated. The display name, description and user name may be null.
            Argument.IsNeitherNullNorWhitespace(id, "id");

            Id = id;
            DisplayName = displayName;
            Description = description;
            // UserKeyName stays settable after construction, because it is the user-facing part of
            // the placeholder while Id stays fixed.
            UserKeyName = userNameKey;
        }

        /// <summary>
        /// Отображаемое имя.
        /// </summary>
        public IStringSource DisplayName { get; }

        /// <summary>
        /// Описание.
        /// </summary>
        public IStringSource Description { get; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Пользовательское имя ключа.
        /// </summary>
        public string UserKeyName { get; set; }
    }
}
