using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms.ResizeAlgorithm;

/// <summary>
/// Контекст алгоритма масштабирования
/// </summary>
public class ResizeContext
{
    /// <summary>
    /// Размер матрицы в пикселях
    /// </summary>
    public Size MatrixSize { get; }

    /// <summary>
    /// Реальный размер пластины 1
    /// </summary>
    public PlateSize RealSize1 { get; }

    /// <summary>
    /// Реальный размер пластины 2
    /// </summary>
    public PlateSize RealSize2 { get; }

    /// <summary>
    /// Кол-во матриц
    /// </summary>
    public int MatrixCount { get; }

    /// <summary>
    /// Параметры алгоритма
    /// </summary>
    public ConvenientAlgorithmParameters ConvenientParameters { get; }

    /// <summary>
    /// Параметры алгоритма распознавания
    /// </summary>
    public RecogStencilAlgParameters RecogParameters { get; }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="matrixSize">Размер матрицы в пикселях</param>
    /// <param name="realSize1">Реальный размер пластины 1</param>
    /// <param name="realSize2">Реальный размер пластины 2</param>
    /// <param name="matrixCount">Кол-во матриц</param>
    /// <param name="parameters">Параметры алгоритма</param>
    /// <param name="recogParameters">Параметры алгоритма распознавания</param>
    public ResizeContext(Size matrixSize, PlateSize realSize1, PlateSize realSize2, int matrixCount, ConvenientAlgorithmParameters parameters, RecogStencilAlgParameters recogParameters)
    {
        // Values are stored as given with no checks, so a zero matrix count or a null parameters
        // object is passed on to whichever algorithm reads this context.
        MatrixSize = matrixSize;
        RealSize1 = realSize1;
        RealSize2 = realSize2;
        MatrixCount = matrixCount;
        ConvenientParameters = parameters;            
        RecogParameters = recogParameters;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="matrixSize">Размер матрицы в пикселях</param>
    /// <param name="parameters">Параметры алгоритма</param>
    /// <param name="recogParameters">Параметры алгоритма распознавания</param>
    public ResizeContext(Size matrixSize, ConvenientAlgorithmParameters parameters, RecogStencilAlgParameters recogParameters)
    {
        // Unlike the six-argument constructor, this one reads members of parameters, so a null
        // parameters object fails here rather than being stored.
        MatrixSize = matrixSize;
        ConvenientParameters = parameters;
        // Plate sizes and matrix count are taken from the parameters object as they are at
        // construction, so later changes to those parameters do not reach this context.
        RealSize1 = ConvenientParameters.RealPlateSize1;
        RealSize2 = ConvenientParameters.RealPlateSize2;
        MatrixCount = ConvenientParameters.MatrixesCount;
        RecogParameters = recogParameters;
    }
}
