using System;
using System.Linq.Expressions;

using Dalledor;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Предоставляет данные о поле базы данных о транспортных средствах.
    /// </summary>
    public sealed class VehicleDataFieldData
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="VehicleDataFieldData"/>.
        /// </summary>
        /// <param name="type">Тип данных записи/имя типа дынных записи.</param>
        /// <param name="order">Порядок отображения записи.</param>
        /// <param name="name">Техническое имя записи (имя связности).</param>
        /// <param name="displayName">Урезанный по длину пользовательски читабельный текст о записи.</param>
        /// <param name="targetFieldId">Идентификатор поля записи в целевой базе данных.</param>
        public VehicleDataFieldData(
            string type,
            int order,
            string name,
            string displayName,
            long targetFieldId,
            Permissions permissons)
        {
            // Arguments are stored as given with no validation, so null type, name or display name
            // pass through unchanged.
            Type = type;
            Order = order;
            Name = name;
            DisplayName = displayName;
            // TargetFieldId links this field to its counterpart in the target database; it is kept
            // apart from Order so reordering never changes the link.
            TargetFieldId = targetFieldId;
            // Permissions is a value type, so a field always carries some permission value, even
            // when the caller passes the default.
            Permissions = permissons;
        }

        /// <summary>
        /// Type of data record/type name of the recording of records.
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// Record display order.
        /// </summary>
        public int Order { get; }

        /// <summary>
        /// Technical name of the record (affinity name).
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Shortened by length of the user-readable text about the record.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Record field ID in the target database.
        /// </summary>
        public long TargetFieldId { get; }

        /// <summary>
        /// Permission to access to the field.
        /// </summary>
        public Permissions Permissions { get; }
    }
}
