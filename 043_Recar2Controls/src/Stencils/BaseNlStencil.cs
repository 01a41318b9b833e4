using System.Drawing;
using System.Drawing.Drawing2D;


namespace Recar2.Controls.Stencils;

/// <summary> Базовый класс трафарета номерного знака с высотой 32&#160;nm. </summary>
internal abstract class BaseNlStencil : BasePlateControlStencil
{
    /// <summary> Шаблон для размера области, которая подлежит заполнению основным содержимым таблички. </summary>
    protected const float DrawRegionWidth = 152;

    /// <summary> Шаблон для высоты области, которая подлежит заполнению основным содержимым таблички. </summary>
    protected const float DrawRegionHeight = 32;

    /// <summary> Параметры внешнего закругления бэкграунда таблички. </summary>
    protected const float OuterRoundingRadius = 2.5f;

    /// <summary> Параметры внутреннего закругления бэкграунда таблички. </summary>
    protected const float InnerRoundingRadius = 1.5f;

    /// <summary> Отступ внутренней части бэкграунда таблички от внешней границы. </summary>
    protected const float BorderSize = 1.2f;

    /// <summary> Ширина внутренней части бэкграунда таблички. </summary>
    protected const float MainPartWidth = 149.6f;

    /// <summary> Высота внутренней части бэкграунда таблички. </summary>
    protected const float MainPartHeight = 29.6f;

    /// <summary> Выравнивание символов таблички по вертикали. </summary>
    protected const float MainTextTopAlign = 5.5f;

    /// <summary> Интервал равномерного размещения элементов знака. </summary>
    protected const float MainTextSpacing = 15f;

    /// <summary> Прямоугольник таблички с размерами по умолчанию. </summary>
    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

    /// <summary> Прямоугольник таблички с размерами по умолчанию. </summary>
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    /// <summary> Оптимальный размер для отрисовки символа. </summary>
    protected static readonly SizeF LetterSize = new(14f, 17f);

    /// <summary> Оптимальный размер для отрисовки символа. </summary>
    protected static readonly SizeF SymbolSize = new(13f, 21f);

    /// <summary> Оптимальный размер для отрисовки символа. </summary>
    protected static readonly SizeF DashSize = new(21f, 17f);

    protected BaseNlStencil() {}

    /// <summary> Матрица трансформации для произвольного прямоугольника исходного изображения. </summary>  
    /// <remarks>
    ///    По умолчанию, номер вывода изображения равен
    ///    <see cref="DefaultPaintRect"/> (<see cref="DrawRegionWidth"/> x <see cref="DrawRegionHeight"/>).
    /// </remarks>
    protected static Matrix SetScale(Rectangle rect)
    {
        // Scale comes from width alone and is applied to both axes, keeping the plate's aspect
        // ratio. For example, a width of 304 gives a ratio of 2, so the drawn height is 64
        // whatever the rectangle's height is.
        var ratio = rect.Width / DrawRegionWidth;

        var result = new Matrix();

        // Translation is added before scaling, so the offset stays in device pixels and is not
        // multiplied by the ratio.
        if(rect.X != 0 || rect.Y != 0)
            result.Translate(rect.X, rect.Y);

        // A ratio of exactly 1 skips the scale step, leaving an identity matrix or a pure
        // translation.
        if(ratio != 1)
            result.Scale(ratio, ratio);

        return result;
    }

    /// <summary> Нормализует прямоугольник энака для минимизации сдвигов в связи с шрифтовыми содержимыми. </summary>  
    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        // Passes this stencil family's fixed factor of 4.75 to the shared overload.
        FixPaintRect(ref targetRect, 4.75f);
    }
}
