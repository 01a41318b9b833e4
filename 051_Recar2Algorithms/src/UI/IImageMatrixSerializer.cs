using System;
using Dalledor.Imaging;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Сериализатор изображения, интегрируем с 
/// компонентами WinForms
/// </summary>
public interface IImageMatrixSerializer
{
    /// <summary>
    /// This filter string is in the format used by WinForms file dialogs.
    /// </summary>
    String OpenFileDialogFilter { get; }

    /// <summary>
    /// This filter is used when saving, so it can differ from the open filter.
    /// </summary>
    String SaveFileDialogFilter { get; }

    /// <summary>
    /// Загрузит изображение из файла
    /// </summary>
    IImageMatrix LoadFromFile(String fileName);

    /// <summary>
    /// Сохранит изображение в файле
    /// </summary>
    void SaveToFile(IImageMatrix imageMatrix, String fileName);
}
