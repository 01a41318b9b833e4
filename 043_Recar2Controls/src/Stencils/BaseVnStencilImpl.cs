using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Draws a single-line Vietnamese plate. Character slots are computed once in the constructor
	/// from the segment list.
	/// </summary>
	internal class BaseVnStencilImpl : BaseVnStencil
	{
		#region Constructor

		// Устанавливает дефолтные значения фигур, а также позиции
		public BaseVnStencilImpl(VnStencilParameters parameters)
		{
			Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

			// This checks the reference to the shared white brush. Only that exact instance is
			// swapped for a light vertical gradient sized to the reference rectangle.
			if (parameters.BackgroundBrush == Brushes.White)
				BackgroundBrush =
					new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
						LinearGradientMode.Vertical);
			// Градиент самого белого фона
			else
				BackgroundBrush = parameters.BackgroundBrush;

			ForegroundBrush = parameters.ForegroundBrush;
			BorderBrush = parameters.BorderBrush;

			Segments = parameters.Segments;
			// Segments must be assigned before this call, because both the slot layout and the
			// sample are derived from them.
			_charPositions = GetCharPositions();

			SamplePlate = GetSamplePlate();
		}

		#endregion

		#region Private and service members

		#region Service

		#region Read Plate and Color Properties

		/// <summary>
		/// The null claims in the comments on these properties are not checked anywhere in this
		/// class.
		/// </summary>
		public Brush BackgroundBrush { get; set; } // Задник плашки, всегда не NULL

		public Brush ForegroundBrush { get; set; } // Задник знака, всегда не NULL

		public Brush BorderBrush { get; set; } // "Бордюр" - граница между внешним фоном и между знаками задника, 
												// если NULL, то нет

		#endregion

		#region Read Segments

		protected IReadOnlyList<PlateSegment> Segments { get; }

		#endregion

		#region Sample Plate

		public override string SamplePlate { get; } // Скелет символов, без вставки знаков

		#endregion

		#region Char Positions

		private readonly RectangleF[] _charPositions; // Оболочки для букв, где будет располагаться одна конкретная буква

		#endregion

		#endregion

		#region Methods

		#region Private Method

		/// <summary>
		/// Checks one typed character against one template position. '9' means any Unicode number
		/// and 'X' means any Unicode letter.
		/// </summary>
		private static bool MatchPosition(
			char type, // Тип позиции шаблона
			char plateSymbol) // Входящий символ
		{
			if (plateSymbol == '#') return true; // # - подходит для любой позиции
			switch (type) // Выполняем условие: Наш ли знак
			{
				case '-':
					return plateSymbol == '-';
				case '9':
					return Char.IsNumber(plateSymbol);
				case 'X':
					return Char.IsLetter(plateSymbol);
				default:
					return false;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Only inputs as long as the template without its dashes, or with them, are considered. The
		/// first branch skips dash segments, while the second expects a literal '-' wherever the
		/// template has one. Returns true once every template position is matched.
		/// </summary>
		public override bool Validate(
			string plate)
		{
			if (Segments != null && plate != null)
			{
				switch (plate.Length) // Выполняем правило - для какого размера плашки, которая будет 
									   // запихнута, мы проверяем
				{
					case var n when n == SamplePlate.Replace("-", "").Length:
					{
						int charIndex = 0; // Индекс символа во входящей строке
						foreach (var segment in Segments) // Все позиционные параметры шаблона
						{
							if (segment.Type == '-') // Вхардкоженный - дефис, проскакиваем
								continue;

							for (int i = 0; i < segment.Length; i++)
							{
								if (charIndex >= plate.Length) // Если индекс ушел за пределы входящей строки
									return false;

								if (!MatchPosition(segment.Type, plate[charIndex])) // Если типы не совпадают
									return false;

								charIndex++; // Используем инкремент далее
							}
						}

						break;
					}
					case var n when n == SamplePlate.Length:
					{
						int inc = 0;
						foreach (var segment in Segments)
						{
							for (int i = 0; i < segment.Length; i++)
							{
								if (inc >= plate.Length)
									return false;

								if (!MatchPosition(segment.Type, plate[inc]))
									return false;

								inc++;
							}
						}

						break;
					}
					default:
						return false; // Если длина не совпала с шаблоном, номер неправильный
				}

				return true;
			}

			return false; // Если не установлены сегменнты, то мы не можем получить результат
		}

		/// <summary>
		/// Concatenates each segment's type character repeated Length times. For example,
		/// (2,'9'),(1,'X') gives "99X".
		/// </summary>
		private string GetSamplePlate()
		{
			if (Segments != null) // Если нет сегментов, получишь пустую строку
			{
				var sb = new StringBuilder();
											  // Получим "скелет" - все плейсхолдеры знаков
				foreach (var segment in Segments) // Проходим по сегментам
				{
					for (int i = 0; i < segment.Length; i++)
					{
						sb.Append(segment.Type);
					}
				}

				return sb.ToString();
			}

			return string.Empty;
		}

		#endregion

		#endregion

		/// <summary>
		/// Slots are produced only for the exact layout 2 digits, letter, dash, 3 digits, dash, 2
		/// digits. Any other segment list gives an empty array, so nothing is drawn but the
		/// background.
		/// </summary>
		private RectangleF[] GetCharPositions()
		{
			if (Segments != null)
			{
				// currentSegmentLength counts slots across all segments and is never reset. Each X
				// position is a running index multiplied by the spacing, plus an offset that
				// depends on the segment.
				int currentSegmentLength = 0;
				var charList = new List<RectangleF>();
				float currentGlyphOffset = 4f;
				int currentSegmentIndex = 0;
				int lettersOnTop = 0;

				if (Segments.Count == 6 && Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment('-') && Segments[3] == new PlateSegment(3, '9') && Segments[4] == new PlateSegment('-') && Segments[5] == new PlateSegment(2, '9'))
				{
					lettersOnTop = 1; // есть верхняя буква
				}

				foreach (var segment in Segments)
				{
					if (lettersOnTop == 1)
					{
						switch (currentSegmentIndex)
						{
							case 0:
								for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++) // Определяет кол-во точек знака
								{
									charList.Add(new RectangleF(new PointF(currentGlyphOffset + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
									// Параметры: position x position y, {  height (width)  X  weight (length) }
									currentSegmentLength++; // Кол-во знаков
								}
								break;
							case 1:
								for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
								{
									charList.Add(new RectangleF(new PointF(currentGlyphOffset + (MainTextSymbolSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
									currentSegmentLength++; // Кол-во знаков для буквы
								}
								break;
							case 2:
								for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++) // Определяет кол-во точек знака
								{
									// The dash slot is nudged right by 4 * 1.35 = 5.4 instead of
									// 4.
									charList.Add(new RectangleF(new PointF((currentGlyphOffset * 1.35f) + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
									// Параметры: position x position y, {  height (width)  X  weight (length) }
									currentSegmentLength++; // Кол-во знаков
								}
								break;
							case 3:
								for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
								{
									charList.Add(new RectangleF(new PointF(currentGlyphOffset + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
									currentSegmentLength++; // Кол-во знаков для буквы
								}
								break;
							case 4:
								for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
								{
									charList.Add(new RectangleF(new PointF((0f + currentGlyphOffset) + (MainTextNumberSpacing * currentSegmentLength), SmallTextTopAlign), SmallSymbolSize));
									currentSegmentLength++; // Кол-во знаков для буквы
								}
								break;
							case 5:
								for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
								{
									// The last digits have no left offset. For index 8, x = 15 * 8
									// = 120.
									charList.Add(new RectangleF(new PointF(MainTextNumberSpacing * currentSegmentLength, MainTextTopAlign), SymbolSize));
									currentSegmentLength++; // Кол-во знаков для буквы
								}
								break;
						}
					}

					currentSegmentIndex++;
				}

				return charList.ToArray();
			}

			return Preallocated<RectangleF>.EmptyArray;
		}

		#endregion

		#region Render Methods

		#region Render Method

		protected static void RenderBorderBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius); // Рисование скругленного прямоугольника
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius); // Рисование скругленного прямоуголника
																																	 // для глифов(буков)
		}

		/// <summary>
		/// Glyphs the font does not have are skipped silently. A dash is widened to DashSize and
		/// shifted right by 3.
		/// </summary>
		protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
		{
			var glyph = GlyphFont.GetGlyph(c);

			if (glyph != null) // Глиф - любой символ, букву, знак, цифру, всё, что угодно, то есть обрисовка чего-т
			{
				SizeF glyphSize;

				if (c == '-')
				{
					glyphSize = DashSize;
					pos.X += 3;
				}
				else
				{
					glyphSize = Char.IsNumber(c) ? SymbolSize : LetterSize;
				}

				FillGlyph(g, b, glyph, glyphSize, pos); // Рисование символа
			}}

		/// <summary>
		/// Separators are stripped from the input, so dash segments are always drawn from the
		/// template and never consume input. Dash segments index _charPositions without a bounds
		/// check, so the slot array must cover every dash.
		/// </summary>
		protected void RenderPlate(Graphics gx, string plate)
		{
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", ""); // Оставляем только знаки, введённые пользователем,
											 // без дефисов, пробелов и подчёркиваний

			int charIndex = 0; // Индекс во входящей строке
			int glyphIndex = 0;

			foreach (var segment in Segments)
			{
				if (segment.Type == '-') // Если это тире - рисуем дефис
				{
					for (int i = 0; i < segment.Length; i++)
					{
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[glyphIndex++]);
					}
				}
				else // Если дефиса нет
				{
					for (int i = 0; i < segment.Length; i++, glyphIndex++) // Заполняем знаки, пока не кончатся введённые символы или позиции
					{
						// If input runs short, or slots run out, the remaining positions are left
						// blank instead of failing.
						if (charIndex < plate.Length && _charPositions.Length >= glyphIndex + 1)
						{
							RenderGlyph(gx, ForegroundBrush, plate[charIndex++], _charPositions[glyphIndex]);
						}
					}
				}
			}
		}

		/// <summary>
		/// With a border, the outer shape is filled in the border colour and the inset main part in
		/// the background. Without one, the whole shape is the background.
		/// </summary>
		private void RenderBackground(Graphics gx)
		{
			if (BorderBrush != null)
			{
				RenderBorderBackground(gx, BorderBrush); // Основа
				RenderMainPartBackground(gx, BackgroundBrush); // Оболочка
			}
			else
			{
				RenderBorderBackground(gx, BackgroundBrush); // Без границ
			}
		}

		#endregion

		public override void Draw(Graphics gx, Rectangle targetRect, string plate)
		{
			FixPaintRect(ref targetRect);

			// The caller's transform is saved and restored in finally, so a throwing render does
			// not leave the Graphics scaled.
			var gxMatrix = gx.Transform; // Сохраняем исходное преобразование

			gx.Transform = SetScale(targetRect); // Отрисовка масштабируется до размера целевой области

			try
			{
				RenderBackground(gx);
				if (!String.IsNullOrEmpty(plate) && _charPositions != null) // Фильтрация
				{
					RenderPlate(gx, plate); // Отрисовка плашки
				}
			}
			finally
			{
				gx.Transform = gxMatrix; // Возвращаем исходное преобразование
			}
		}

		#endregion
	}
}
