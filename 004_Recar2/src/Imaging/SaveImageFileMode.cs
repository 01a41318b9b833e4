namespace Recar2.Imaging
{
    /// <summary>
    /// Определяет режим сохранения файлов изображений.
    /// </summary>
    public enum SaveImageFileMode
    {
        /// <summary>
        /// Режим перезаписи существующих файлов.
        /// </summary>
        Overwrite,

        /// <summary>
        /// Режим сохранения обычных файлов и файлов с префиксом "raw" без обработки RECAR.
        /// </summary>
        SaveBothCopies
    }
}
