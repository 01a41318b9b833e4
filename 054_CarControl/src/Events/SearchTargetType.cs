namespace CarControl.Events
{
    /// <summary>
    /// Target of a search: a plate in the vehicle tables, or the drivers table.
    /// </summary>
    public enum SearchTargetType
    {
        /// <summary>
        /// Автомобильный номер.
        /// </summary>
        Plate,

        /// <summary>
        /// Таблица со списком водителей (а не ТС)
        /// </summary>
        Driver
    }
}
