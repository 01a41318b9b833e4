using Dalledor.Primitives;

namespace Recar2
{
    /// <summary>
    /// Определяет интерфейс объекта, который подкорректирует координаты зоны ТС, которая будет 
    /// отображена в распознанном результате.
    /// </summary>
    public interface IPlateBoundsInflater
    {
        /// <summary>
        /// Подкорректирует координаты зоны ТС для отображения в результате распознавания.
        /// </summary>
        /// <param name="plateBounds">Исходные координаты зоны ТС.</param>
        /// <param name="imageBounds">Координаты исходного изображения АТК.</param>
        /// <returns>Подкорректированные координаты зоны ТС.</returns>
        Rectangle InflateRectangle(Rectangle plateBounds, Rectangle imageBounds);
    }


    /// <summary>
    /// Определяет интерфейс объекта, который подкорректирует полученное изображение зоны ТС, которая будет 
    /// отображена в распознанном результате.
    /// </summary>
    public interface IPlateImageEnhancer
    {
        /// <summary>
        /// Подкорректирует изображение зоны ТС для отображения в результате распознавания.
        /// </summary>
        /// <param name="source">Исходные изображения зоны т/с.</param>
        /// <param name="destination">Выходное изображение зоны т/с.</param>
        void ProcessPlateImage(Dalledor.Imaging.ImageData source, Dalledor.Imaging.ImageData destination);
    }
}
