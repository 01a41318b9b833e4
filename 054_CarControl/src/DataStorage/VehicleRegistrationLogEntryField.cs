namespace CarControl.DataStorage
{
    /// <summary>
    /// ExtraField uses int.MaxValue so the grid's action column cannot collide with the real fields
    /// numbered from Id = 0.
    /// </summary>
    public enum VehicleRegistrationLogEntryField
    {

        /// <summary>
        /// Не является полем. Используется для маркирования колонки 'Действия' в
        /// GridView.
        /// </summary>
        ExtraField = int.MaxValue,
        /// <summary>
        /// Explicit 0 restarts numbering after ExtraField, so the fields below take consecutive
        /// values from 1.
        /// </summary>
        Id = 0,


        /// <summary>
        /// Время регистрации.
        /// </summary>
        TimeStamp,


        /// <summary>
        /// Название видео-идентификатора, с которого распознан данный номер.
        /// </summary>
        VideoChannelName,


        /// <summary>
        /// Распознанный номер.
        /// </summary>
        Plate,


        /// <summary>
        /// Статус распознавания (Правильно/Неправильно).
        /// </summary>
        Status,


        /// <summary>
        /// Направление движения автомобиля (Въезд/Выезд).
        /// </summary>
        Direction,


        /// <summary>
        /// Кем создана запись (Оператором/Автоматически).
        /// </summary>
        CreatedBy,


        /// <summary>
        /// Заштампованный номер для печати.
        /// </summary>
        PlateStencil,


        /// <summary>
        /// Имя сервера.
        /// </summary>
        ServerName,


        /// <summary>
        /// Информация о направлении
        /// </summary>
        VehicleDirectionName,


        /// <summary>
        /// Удалено ли
        /// </summary>
        IsDeleted,


        /// <summary>
        /// Тип авто
        /// </summary>
        VehicleType,


        /// <summary>
        /// Водитель
        /// </summary>
        VehicleDriverInstance,


        /// <summary>
        /// Флаги записи
        /// </summary>
        Flags,

        /// <summary>
        /// Территория
        /// </summary>
        Territory,

        /// <summary>
        /// Пропуск
        /// </summary>
        Passage
    }
}
