namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Предоставляет интерфейс модификатора карты координат трансформированного растрированного
    ///     изображения.
    /// </summary>
    /// <remarks>
    ///     Данная функциональность является частью внутреннего API.
    /// </remarks>
    public interface ITransformedImageMapModifier
    {
        /// <summary>
        ///     Модифицирует или создает и модифицирует карту координат трансформированного растрированного
        ///     изображения.
        /// </summary>
        /// <param name="map">
        ///     Карта координат. Если <c>NULL</c>, перед модификацией должен быть создан и привязан трансформер
        ///     координат.
        /// </param>
        void CreateOrModify(ref TransformedImageMap? map);
    }

    #endregion
}
