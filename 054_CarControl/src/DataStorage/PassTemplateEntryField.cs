namespace CarControl.DataStorage
{
    /// <summary>
    /// Sortable or filterable columns of a pass template.
    /// </summary>
    public enum PassTemplateEntryField
    {
        Id,
        DisplayName,

        /// <summary>
        /// Количество доступных пропусков
        /// </summary>
        TotalCount,

        /// <summary>
        /// Период доступности пропуска
        /// </summary>
        AllowedPeriod
    }
}
