/*
 * Wraps an IImageProvider, forwards its members, and re-raises its events with itself as the
 * sender. On each update it inspects the most recently attached matrix. If that matrix arrives
 * empty after a frame of known size, it is resized to the previous size and filled with a rendered
 * no-image picture, so subscribers keep receiving frames of a stable size.
 */
using System;
using System.Collections.Generic;

using Dalledor;
using Dalledor.Imaging;
using Dalledor.Video;

using Recar2.UI;
using Recar2.UI.Renderers;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Провайдер видео изображений который сохраняет установленный размер получаемых из нижележащего источника
/// изображений.
/// </summary>
internal sealed class StableSizeVideoSource : IImageProvider
{
    #region Поля и свойства

    private readonly IImageProvider _source;
    /// <summary>
    /// Caches the placeholder picture, which is re-rendered only when the requested size changes.
    /// </summary>
    private readonly ColorMatrix _noImageMatrix = new();

    /// <summary>
    /// The last seen size stays zero until the first update. An empty matrix arriving before any
    /// sized frame is therefore left empty.
    /// </summary>
    private int _prevWidth;
    private int _prevHeight;
    /// <summary>
    /// Only the most recently attached matrix is inspected on updates.
    /// </summary>
    private IImageMatrix? _matrix;

    #endregion
    #region Конструктор

    public StableSizeVideoSource(IImageProvider source)
    {
        Verify.Argument.IsNotNull(source, nameof(source));
        _source = source;
        _source.PreferredMatrixTypeChanged += SourceOnPreferredMatrixTypeChanged;
        _source.MatrixUpdated += SourceOnMatrixUpdated;
    }

    #endregion
    #region Реализация IImageProvider

    public event EventHandler<MatrixUpdatedEventArgs>? MatrixUpdated;

    public event EventHandler? PreferredMatrixTypeChanged;

    public string Name => _source.Name;

    public IEnumerable<Type> SupportedMatrixTypes => _source.SupportedMatrixTypes;

    public Type PreferredMatrixType => _source.PreferredMatrixType;

    /// <summary>
    /// Only unsubscribes from the wrapped source, which this method does not dispose.
    /// </summary>
    public void Dispose()
    {
        _source.MatrixUpdated -= SourceOnMatrixUpdated;
        _source.PreferredMatrixTypeChanged -= SourceOnPreferredMatrixTypeChanged;
    }

    public IImageMatrix CreatePreferredMatrix() => _source.CreatePreferredMatrix();

    public bool MatrixSupported(Type matrixType) => _source.MatrixSupported(matrixType);

    public bool MatrixSupported(IImageMatrix matrix) => _source.MatrixSupported(matrix);

    public bool MatrixSupported<T>() where T : class, IImageMatrix => _source.MatrixSupported<T>();

    public void AttachMatrix(IImageMatrix matrix)
    {
        _source.AttachMatrix(matrix);
        _matrix = matrix;
    }
    public void DetachMatrix(IImageMatrix matrix) => _source.DetachMatrix(matrix);

    public void DetachAllMatrices() => _source.DetachAllMatrices();

    #endregion
    #region Закрытые методы

    private void SourceOnMatrixUpdated(object? sender, MatrixUpdatedEventArgs args)
    {
        if (_matrix is not null)
        {
            // For example, if the previous frame was 640x480 and the new one is empty, the matrix
            // is resized to 640x480 and the placeholder is copied in.
            if (_matrix.IsEmpty && _prevWidth != 0 && _prevHeight != 0)
            {
                _matrix.Resize(_prevWidth, _prevHeight);
                CopyNoCarImage(_matrix);
            }

            // The size is recorded after any fill, so a run of empty frames keeps the last real
            // size.
            _prevWidth = _matrix.Width;
            _prevHeight = _matrix.Height;
        }

        // Raised after the fill, so subscribers see the placeholder rather than an empty matrix.
        MatrixUpdated?.Invoke(this, args);
    }

    private void CopyNoCarImage(IImageMatrix matrix)
    {
        if (_noImageMatrix.Width != matrix.Width || _noImageMatrix.Height != matrix.Height)
        {
            _noImageMatrix.Resize(matrix.Width, matrix.Height);
            _noImageMatrix.Render(StandardImageRenderes.NoImage);
        }

        _noImageMatrix.CopyTo(matrix);
    }

    private void SourceOnPreferredMatrixTypeChanged(object? sender, EventArgs args)
    {
        PreferredMatrixTypeChanged?.Invoke(this, args);
    }

    #endregion
}
