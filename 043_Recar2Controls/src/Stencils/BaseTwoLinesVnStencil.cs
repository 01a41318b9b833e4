using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Base for two-line Vietnamese templates, in a reference space 86 by 61.8 units.
	/// </summary>
	internal abstract class BaseTwoLinesVnStencil : BasePlateControlStencil
	{
		// Максимально чистый угол, без -1
		protected const float DrawRegionWidth = 86f, DrawRegionHeight = 61.8f, // Все размеры - относительно нуля
			OuterRoundingRadius = 2.5f, InnerRoundingRadius = 1.5f, BorderSize = 1.2f,
				MainPartWidth = 83.6f, MainPartHeight = 59.4f;

		/// <summary>
		/// SmallTextTopAlign (41.5) and SecondLineTopAlign (34.5) place glyphs on the lower line.
		/// MainTextTopAlign places them on the upper line.
		/// </summary>
		protected const float MainTextTopAlign = 5.5f, SmallTextTopAlign = 41.5f; // Выравнивание текста по высоте

		protected const float MainTextNumberSpacing = 15f, MainTextSymbolSpacing = 17F, SecondLineTopAlign = 34.5f;
		// Противопозиции, относительно которых обрисовываются буквы

		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, 
			(int)DrawRegionHeight + 1);
		/// <summary>
		/// The int rectangle above adds 1 to the height because 61.8 truncates to 61. The float
		/// rectangle keeps the exact value.
		/// </summary>
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth, DrawRegionHeight);

		protected static readonly SizeF LetterSize = new SizeF(12f, 17f), SymbolSize = new SizeF(13f, 21f), // Размер 
			// буквы/символа, дабы четче обрисовывать их
			SmallSymbolSize = new SizeF(8f, 25f), DashSize = new SizeF(24f, 17f); // размер маленьких букв

		protected BaseTwoLinesVnStencil() { }

		/// <summary>
		/// Scale is width / 86 applied to both axes. For example, a target 172 wide draws 123.6
		/// high.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect) // Изменения размера фигуры, относительно размера, который принимает на себя фигура
		{
			float scale = rect.Width / DrawRegionWidth; // Получим множилель, тоесть разницу "на сколько стало больше по 
			// размеру"
			Matrix m = new Matrix(); // Заблокируем, для перемещения фигуры
			if (rect.X != 0 || rect.Y != 0) m.Translate(rect.X, rect.Y); // Если X или Y - не нулевые, чуть подвигаем фигуру по 
																		 // координатам, эдакий фикс сдвига
			if (scale != 1) m.Scale(scale, scale); // Если задавать через чистый эталон, то без множилется, изменения не будет \ будет некректно работать

			return m; // Возвращаем "увеличенный"\"уменьшенный" формат
		}

		protected static void FixPaintRect(ref Rectangle targetRect) // Фикс сдвига координат, чтобы рисование идетло без проблем, размер не учитывается
		{
			// This is the width-to-height ratio of the reference space: 86 / 61.8 ≈ 1.3915858.
			FixPaintRect(ref targetRect, 1.3915858f);
		}
	}
}
