using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Базовый класс основных трафаретов знака "2LT".
/// </summary>
public abstract class BaseLtStencil : BasePlateControlStencil
{
    ///<summary> Референсная область отображения знака </summary>
    protected const float DrawRegionWidth = 152f;

    protected const float DrawRegionHeight = 32f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected const float MoreDrawRegionHeight = 49f;
    protected const float MoreDrawRegionWidth = 100f;

    protected static readonly Rectangle PaintRectForMotocycle = new(0, 0, 100, 49);
    protected static readonly RectangleF PaintRectFForMotocycle = new(0, 0, 100, 49);

    ///<summary> Внешний радиус скругления</summary>
    protected const float OuterRoundingRadius = 2.5f;

    ///<summary> Внутренний радиус скругления</summary>
    protected const float InnerRoundingRadius = 1.5f;

    /// <summary>
    /// Толщина рамки
    /// </summary>
    protected const float BorderSize = 1.2f;

    /// <summary>
    /// Ширина внутренней области
    /// </summary>
    protected const float MainPartWidth = 149.6f;

    /// <summary>
    /// Высота внутренней области
    /// </summary>
    protected const float MainPartHeight = 29.6f;

    protected const float MorePartWidth = 97.6f;
    protected const float MorePartHeight = 46.6f;

    protected const float MainTextTopAlign = 5.5f;
    
    /// <summary>
    /// Расстояние между знаками
    /// </summary>
    protected const float MainTextNumberSpacing = 15f;
    
    /// <summary>
    /// Растояние между буквами и цифрами
    /// </summary>
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly SizeF LetterSize = new(14f, 17f);
    protected static readonly SizeF SymbolSize = new(13f, 21f);
    protected static readonly SizeF DashSize = new(21f, 17f);

    /// <summary>
    /// Установка масштаба
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        // только для основной части трафарета
        var scaleX = rect.Width / DrawRegionWidth;

        var matrix = new Matrix();
        // The target offset is applied first, so drawing at plate (0,0) lands at the target's
        // corner.
        if (rect.X != 0 || rect.Y != 0)
            matrix.Translate(rect.X, rect.Y);

        if (scaleX != 1f)
            matrix.Scale(scaleX, scaleX);

        return matrix;
    }

    /// <summary>
    /// 4.75 is passed as the aspect argument to the shared FixPaintRect.
    /// </summary>
    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, 4.75f);
    }
}
