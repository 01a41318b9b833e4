using System;
using System.Collections.Generic;
using Dalledor.Verify;

namespace Recar2.Algorithms.ResizeAlgorithm;

/// <summary>
/// Стратегия трансформации изображения
/// </summary>
public class ResizeImageStrategy
{
    /// <summary>
    /// Алгоритм трансформации изображения
    /// </summary>
    private IResizeImageAlgorithm _resizeImageAlgorithm;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="resizeImageAlgorithm">Алгоритм трансформации изображения</param>
    public ResizeImageStrategy(IResizeImageAlgorithm resizeImageAlgorithm)
    {
        // The check runs before assignment, so a null algorithm never becomes the current one.
        Argument
            .IsNotNull(resizeImageAlgorithm, nameof(resizeImageAlgorithm));
        _resizeImageAlgorithm = resizeImageAlgorithm;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="imageResizingStrategy">Стратегия сжатия изображения</param>
    public ResizeImageStrategy(ImageResizingStrategy imageResizingStrategy)
    {
        // Goes through the same switch as the setter, so an unknown strategy value makes
        // construction throw.
        SetResizeStrategy(imageResizingStrategy);
    }

    /// <summary>
    /// Выполняет трансформацию матрицы
    /// </summary>
    /// <param name="resizeContext">Контекст трансформации</param>
    public IEnumerable<ExtScale> ExecuteResize(ResizeContext resizeContext)
    {
        // Each call delegates to the algorithm set at that moment, so a SetResizeStrategy call
        // between two calls changes the scales returned.
        return _resizeImageAlgorithm.GetScales(resizeContext);
    }

    /// <summary>
    /// Установить алгоритм трансформации изображения
    /// </summary>
    /// <param name="resizeImageAlgorithm">Алгоритм</param>
    public void SetResizeStrategy(IResizeImageAlgorithm resizeImageAlgorithm)
    {
        Argument
            .IsNotNull(resizeImageAlgorithm, nameof(resizeImageAlgorithm));
        _resizeImageAlgorithm = resizeImageAlgorithm;
    }

    /// <summary>
    /// Установить алгоритм трансформации изображения
    /// </summary>
    /// <param name="imageResizingStrategy">Стратегия</param>
    /// <exception cref="ArgumentOutOfRangeException">Некорректная стратегия</exception>
    public void SetResizeStrategy(ImageResizingStrategy imageResizingStrategy)
    {
        // An enum value with no case here, including an undefined numeric cast, throws instead of
        // leaving the previous algorithm in place.
        _resizeImageAlgorithm = imageResizingStrategy switch
        {
            ImageResizingStrategy.Standard => new StandardResizeImageAlgorithm(),
            ImageResizingStrategy.ByRecogSymbols => new BySymbolResizeImageAlgorithm(),
            _ => throw new ArgumentOutOfRangeException(nameof(imageResizingStrategy))
        };
    }
}
