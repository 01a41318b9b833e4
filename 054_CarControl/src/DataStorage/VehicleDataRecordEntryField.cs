namespace CarControl.DataStorage
{
    /// <summary>
    /// ExtraField sits at int.MaxValue, away from the real fields that count up from Id = 0, so it
    /// never clashes with them.
    /// </summary>
    public enum VehicleDataRecordEntryField
    {
        /// <summary>
        /// Не является полем. Используется для маркирования колонки 'Действия' в
        /// GridView.
        /// </summary>
        ExtraField = int.MaxValue,
        /// <summary>
        /// Explicit 0 restarts numbering after ExtraField, so the following members take the values
        /// 1, 2, 3 and so on.
        /// </summary>
        Id = 0,

        /// <summary>
        /// Автомобильный гос. номер
        /// </summary>
        Plate,

        /// <summary>
        /// Имя пользователя, зарегистрировавший запись
        /// </summary>
        UserName,

        /// <summary>
        /// Дата создания записи
        /// </summary>
        CreatedOn,

        /// <summary>
        /// Класс транспортного средства
        /// </summary>
        VehilceType
    }
}
