using System;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Флаги, определяющие права для поля
    /// </summary>
    [Flags]
    public enum Permissions
    {
        /// <summary>
        /// Bit flags combine, so a field may be, for example, visible and required at once (1 | 8 =
        /// 9).
        /// </summary>
        None = 0,
        /// <summary>
        /// Признак, определяющий, отображается ли данное поле
        /// </summary>
        IsVisible = 1,
        
        /// <summary>
        /// Признак, определяющий, можно ли данное удалить поле
        /// </summary>
        CanRemove = 2,

        /// <summary>
        /// Признак, определяющий, является ли поле только для чтения
        /// </summary>
        IsReadOnly = 4, 

        /// <summary>
        /// Признак, опеределяющий, является ли значение поля обязательным или нет
        /// </summary>
        IsRequired = 8,

        /// <summary>
        /// Признак, определяющий, является ли поле заполняемым по-умолчанию
        /// при создании карточки ТС
        /// </summary>
        IsDefault = 16,

        // Значение поля можно автоматически заменять данными из БД.
        AutoFill = 32,

        /// <summary>
        /// 65 is 64 | 1, so IsImmutable also sets the IsVisible bit; a test for IsVisible alone is
        /// true for immutable fields.
        /// </summary>
        IsImmutable = 65,
    }
}
