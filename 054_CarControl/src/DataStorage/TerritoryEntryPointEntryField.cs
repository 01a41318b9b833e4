namespace CarControl.DataStorage
{
    public enum TerritoryEntryPointEntryField
    {
        Id,
        ServerId,
        TerritoryId,

        /// <summary>
        /// Порядковый номер, определяющий порядок групп
        /// </summary>
        OrderId
    }
}
