using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Base for single-line Vietnamese templates. All geometry is in a reference space 152 by 32
	/// units that is scaled onto the target rectangle.
	/// </summary>
	public abstract class BaseVnStencil : BasePlateControlStencil
	{
		// Максимально чистый угол, без -1
		protected const float DrawRegionWidth = 152f, DrawRegionHeight = 32f, // Все размеры - относительно нуля
			OuterRoundingRadius = 2.5f, InnerRoundingRadius = 1.5f, BorderSize = 1.2f,
			MainPartWidth = 149.6f, MainPartHeight = 29.6f;

		/// <summary>
		/// These are the Y offsets in reference units. Small glyphs start lower (12.5) than
		/// full-height glyphs (5.5).
		/// </summary>
		protected const float MainTextTopAlign = 5.5f, SmallTextTopAlign = 12.5f; // Выравнивание текста
		// по высоте
		protected const float MainTextNumberSpacing = 15f, MainTextSymbolSpacing = 16F; // Противопозиции,
		// относительно которых обрисовываются буквы
		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth,
			(int)DrawRegionHeight); // Стандударт, без мультипликации
		/// <summary>
		/// The float rectangle keeps the exact reference size. The int version above truncates it
		/// for brush construction.
		/// </summary>
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth,
			DrawRegionHeight);

		/// <summary>
		/// Digits use SymbolSize and letters use LetterSize. SmallSymbolSize is only the slot size
		/// for the small-character positions.
		/// </summary>
		protected static readonly SizeF LetterSize = new SizeF(14f, 17f), SymbolSize = new SizeF(13f, 21f), // Размер 
			// буквы/символа, дабы четче обрисовывать их
			SmallSymbolSize = new SizeF(8f, 25f), DashSize = new SizeF(21f, 17f); // размер маленьких букв

		protected BaseVnStencil() { }
		/// <summary>
		/// Scale comes from width alone and is applied to both axes, so the aspect ratio stays
		/// fixed. For example, a target 304 wide gives 304 / 152 = 2, and the height drawn is 64
		/// whatever the target height is.
		/// </summary>
		protected static Matrix SetScale(
			Rectangle rect) // Изменения размера фигуры, относительно размера, который принимает на себя фигура
		{
			float scale = rect.Width / DrawRegionWidth; // Получим множилель, тоесть разницу "на сколько стало больше по 
														// размеру"
			Matrix m = new Matrix(); // Заблокируем, для перемещения фигуры
			// Translation is applied before scaling, so the offset stays in device units and does
			// not get multiplied.
			if (rect.X != 0 || rect.Y != 0) m.Translate(rect.X, rect.Y); // Если X или Y - не нулевые, чуть подвигаем фигуру по 
																		 // координатам, эдакий фикс сдвига
			if (scale != 1) m.Scale(scale, scale); // Если задавать через чистый эталон, то без множилется, изменения не будет \ будет некректно работать

			return m; // Возвращаем "увеличенный"\"уменьшенный" формат
		}

		/// <summary>
		/// Adjusts the target rectangle with the ratio fixed for this template family before
		/// scaling.
		/// </summary>
		protected static void FixPaintRect(ref Rectangle targetRect) // Фикс сдвига координат, чтобы рисование идетло без проблем, размер не учитывается
		{
			FixPaintRect(ref targetRect, 4.75f);
		}
	}
}
