namespace Recar2
{
    /// <summary>
    /// Определяет метод поиска зоны ТС.
    /// </summary>
    public enum ZoneSearchMethod
    {
        /// <summary>
        /// Возвращает первую найденную зону ТС с хорошим качеством.
        /// </summary>
        FirstGood,

        /// <summary>
        /// Обрабатывает все найденные зоны ТС для определения лучшей.
        /// </summary>
        ProcessAll
    }
}
