using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Отрисовщик номерных пластин для различных стран.
/// </summary>
public abstract class BaseIeStencil : BasePlateControlStencil
{
	/// <summary>
	/// Базовая ширина региона отрисовки, не зависит от DPI.
	/// </summary>
	protected const float DrawRegionWidth = 152f;

	/// <summary>
	/// Базовая высота региона отрисовки, не зависит от DPI.
	/// </summary>
	protected const float DrawRegionHeight = 32f;

	/// <summary>
	/// Радиус внешнего прямоугольника, не зависит от DPI.
	/// </summary>
	protected const float OuterRoundingRadius = 2.5f;

	/// <summary>
	/// Радиус внутреннего прямоугольника, не зависит от DPI.
	/// </summary>
	protected const float InnerRoundingRadius = 1.5f;

	/// <summary>
	/// Базовый дефолтный прямоугольник для отрисовки, не зависит от DPI.
	/// </summary>
	protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);

	/// <summary>
	/// Базовый дефолтный прямоугольник для отрисовки, не зависит от DPI.
	/// </summary>
	protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth, DrawRegionHeight);

	/// <summary>
	/// Ширина рамки, она же высота, не зависит от DPI.
	/// </summary>
	protected const float BorderSize = 1.2f;

	/// <summary>
	/// Ширина внутренней области, не зависит от DPI.
	/// </summary>
	protected const float MainPartWidth = 149.6f;

	/// <summary>
	/// Высота внутренней области, не зависит от DPI.
	/// </summary>
	protected const float MainPartHeight = 29.6f;

	/// <summary>
	/// Главная линия текста, не зависит от DPI.
	/// </summary>
	protected const float MainTextTopAlign = 5.5f;

	/// <summary>
	/// Размер буквы.
	/// </summary>
	protected static readonly SizeF LetterSize = new SizeF(14f, 17f);

	/// <summary>
	/// Размер знакоместа для цифры.
	/// </summary>
	protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

	/// <summary>
	/// Размер знакоместа для дефиса.
	/// </summary>
	protected static readonly SizeF DashSize = new SizeF(21f, 17f);

	/// <summary>
	/// Отступ в промежутке для цифр, не зависит от DPI.
	/// </summary>
	protected const float MainTextNumberSpacing = 14.5f;

	/// <summary>
	/// Отступ в промежутке для букв и цифр на длинном тексте, не зависит от DPI.
	/// </summary>
	protected const float LongTextNumberSpacing = 13.5f;

	/// <summary>
	/// Отступ в промежутке для символов основного ряда, не зависит от DPI.
	/// </summary>
	protected const float MainTextSymbolSpacing = 16f;

	/// <summary>
	/// Создает матрицу масштабирования для целевого прямоугольника
	/// </summary>
	protected static Matrix SetScale(Rectangle rect)
	{
		// Scale comes from the width alone, so height follows the 152:32 ratio. For example, a
		// width of 304 gives 2×.
		float scale = (float)rect.Width / DrawRegionWidth;
		Matrix matrix = new Matrix();
		// Translating before scaling keeps the offset in target pixels rather than in plate units.
		if ((rect.X != 0) | (rect.Y != 0))
		{
			matrix.Translate(rect.X, rect.Y);
		}
		if (scale != 1f)
		{
			matrix.Scale(scale, scale);
		}
		return matrix;
	}

	/// <summary>
	/// Корректирует координаты окна ввода, чтобы оно не выходило за границы номерной пластины
	/// </summary>
	protected static void FixPaintRect(ref Rectangle targetRect)
	{
		// 4.75 is the value passed on to the general overload for plates drawn by this base.
		FixPaintRect(ref targetRect, 4.75f);
	}
}
