using System;
using System.Text.RegularExpressions;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Хелпер для работы с ключами триггеров.
    /// </summary>
    public sealed class ActionControlKeysHelper
    {
        /// <summary>
        /// Ключи системы триггеров.
        /// </summary>
        private ITriggerKeysCollection _keysCollection;

        /// <summary>
        /// Событие, вызываемое при изменении коллекции ключей.
        /// </summary>
        public event EventHandler<KeysCollectionChangedEventArgs> KeysCollectionChanged;

        /// <summary>
        /// Ключи системы триггеров.
        /// </summary>
        public ITriggerKeysCollection KeysCollection
        {
            get { return _keysCollection; }
            set
            {
                // Setting the same instance raises no event; only a change of reference counts.
                if (ReferenceEquals(_keysCollection, value))
                {
                    return;
                }

                var oldKeys = _keysCollection;

                _keysCollection = value;

                // Either collection in the event arguments may be null, for example on the first
                // assignment.
                KeysCollectionChanged?.Invoke(this, new KeysCollectionChangedEventArgs(oldKeys, _keysCollection));
            }
        }

        /// <summary>
        /// Создает шаблон сообщения с заменой пользовательских ключей триггеров на их настоящие имена.
        /// </summary>
        /// <param name="userMessageTemplate">Шаблон из интерфейса.</param>
        /// <returns>Сообщение с заменой пользовательских ключей триггеров на их настоящие имена.</returns>
        public string CreateMessageTemplate(string userMessageTemplate)
        {
            var template = userMessageTemplate;

            // Null or empty text is returned unchanged, so KeysCollection is not touched for it.
            if (String.IsNullOrEmpty(template))
            {
                return template;
            }

            // KeysCollection must be set before non-empty text is passed, or the foreach throws.
            foreach (var trigger in KeysCollection)
            {
                // Only the exact "[%name%]" form is replaced, and the replacement is ordinal and
                // case-sensitive. If one key's id equals another key's user name, the result
                // depends on enumeration order.
                template = template.Replace(@"[%" + trigger.UserKeyName + @"%]", @"[%" + trigger.Id + @"%]");
            }

            return template;
        }

        /// <summary>
        /// Создает пользовательский шаблон сообщения из сгенерированного.
        /// </summary>
        /// <param name="messageTemplate">Шаблон сообщения.</param>
        /// <returns>Пользовательский шаблон сообщения.</returns>
        public string GetUserMessageTemplate(string messageTemplate)
        {
            var template = messageTemplate;
            if (String.IsNullOrEmpty(messageTemplate))
            {
                return template;
            }

            foreach (var trigger in KeysCollection)
            {
                // This reverses CreateMessageTemplate, so a round trip gives back the user text
                // only while the user names and ids stay distinct.
                template = template.Replace(@"[%" + trigger.Id + @"%]", @"[%" + trigger.UserKeyName + @"%]");
            }

            return template;
        }

        /// <summary>
        /// Создает текст сообшения по сгенерированному шаблону.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <param name="messageTemplate">Сгенерированный шаблон сообщения.</param>
        /// <returns>Созаднное сообщение по сгенерированному шаблону.</returns>
        public static string GetMessage(IActionContext context, string messageTemplate)
        {
            var message = messageTemplate;
            foreach (var variable in context.Metadata)
            {
                // The key is used as a regex pattern without escaping, so metadata keys with regex
                // characters change what is matched. The pattern "%key%" also matches inside
                // "[%key%]", which leaves the square brackets in the output. Null values format as
                // empty text.
                message = Regex.Replace(message, @"%" + variable.Key + @"%", String.Format("{0}", variable.Value));
            }

            return message;
        }
    }

    /// <summary>
    /// Аргумент события изменения коллекции ключей.
    /// </summary>
    public sealed class KeysCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="oldCollection">Старая коллекция ключей.</param>
        /// <param name="newCollection">Новая коллекция ключей.</param>
        public KeysCollectionChangedEventArgs([CanBeNull] ITriggerKeysCollection oldCollection, [CanBeNull] ITriggerKeysCollection newCollection)
        {
            OldCollection = oldCollection;
            NewCollection = newCollection;
        }

        /// <summary>
        /// Старая коллекция ключей.
        /// </summary>
        [CanBeNull]
        public ITriggerKeysCollection OldCollection
        {
            get;
        }

        /// <summary>
        /// Новая коллекция ключей.
        /// </summary>
        public ITriggerKeysCollection NewCollection
        {
            get;
        }
    }
}
