using System;
using CarControl.Framework.Triggers;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Генератор идентификаторов триггеров на основе Guid.
    /// </summary>
    public sealed class GuidTriggerIdGenerator : ITriggerIdGenerator
    {
        /// <summary>
        /// Генерирует идентификатор для триггера.
        /// </summary>
        /// <returns>Идентификатор триггера.</returns>
        public string GenerateId()
        {
            // The default "D" format gives 36 characters with hyphens, for example
            // xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx, and each call returns a new value.
            return Guid.NewGuid().ToString();
        }
    }
}
