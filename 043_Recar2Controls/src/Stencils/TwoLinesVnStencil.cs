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
	/// Draws a two-line Vietnamese plate. Slot placement is chosen by matching the whole segment
	/// list against the known layouts.
	/// </summary>
	internal class TwoLinesVnStencil : BaseTwoLinesVnStencil
	{
		#region Constructor

		// Устанавливает дефолтные значения фигур, а также позиции
		public TwoLinesVnStencil(VnStencilParameters parameters)
		{
			Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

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
			_charPositions = GetCharPositions();

			SamplePlate = GetSamplePlate();
		}

		#endregion

		#region Private and service members

		#region Service

		#region Read Plate and Color Properties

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

		private static bool MatchPosition(char type, // Тип позиции шаблона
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

		public override bool Validate(string plate)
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
		/// Only three exact segment lists get slots: 5 segments in one of two orders, or 7
		/// segments. Any other list leaves layoutType at 0 and yields no slots.
		/// </summary>
		private RectangleF[] GetCharPositions()
		{
			if (Segments != null)
			{
				int currentSegmentLength = 0;
				var charList = new List<RectangleF>();
				// The base offset is 15 / 1.5 = 10. Each layout scales it, for example * 2 = 20
				// for the first two slots of layout 2.
				float currentGlyphOffset = MainTextNumberSpacing / 1.5f;
				int currentSegmentIndex = 0;
				int layoutType = 0;

				int bosType = Segments.Count;

				switch (bosType) {
					case 5:
						if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(3, '9') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(2, '9'))
						{
							layoutType = 2; // Меняет расположения знаков
							break;
						}
						else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment(1, '9') && Segments[4] == new PlateSegment(4, '9'))
						{
							layoutType = 3;
							break;
						}
						else
						{
							break;
						}
					case 7:
						if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment(1, '9') && Segments[4] == new PlateSegment(3, '9') && Segments[5] == new PlateSegment('-') && Segments[6] == new PlateSegment(2, '9'))
						{
							layoutType = 4;
							break;
						}
						else
						{
							break;
						}
				}

				foreach (var segment in Segments) // Проходим по сегментам шаблона
				{
					switch (layoutType)
					{
						case 2:
							switch (currentSegmentIndex)
							{
								case 0:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++) // Определяет кол-во точек знака
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 2) + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										// Параметры: position x position y, {  height (width)  X  weight (length) }
										currentSegmentLength++; // Кол-во знаков
									}
									break;
								case 1:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 2) + (MainTextSymbolSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 2:
									// Resetting the running count here starts the second line at x
									// = 4.
									currentSegmentLength = 0;
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(4f + (MainTextNumberSpacing * currentSegmentLength), SecondLineTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 3:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(MainTextNumberSpacing * currentSegmentLength, SmallTextTopAlign), SmallSymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 4:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(-7f + (MainTextNumberSpacing * currentSegmentLength), SecondLineTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
							}
							break;
						case 3:
							switch (currentSegmentIndex)
							{
								case 0:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++) // Определяет кол-во точек знака
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 0.8f) + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										// Параметры: position x position y, {  height (width)  X  weight (length) }
										currentSegmentLength++; // Кол-во знаков
									}
									break;
								case 1:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 0.8f) + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 2:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF((-2f + MainTextSymbolSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 3:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(MainTextNumberSpacing * currentSegmentLength + 4, MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 4:
									// Layout 3 puts its last segment on the second line and
									// restarts the count, so those slots start at 10 * 1.1 = 11.
									currentSegmentLength = 0;
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 1.1f) + (MainTextSymbolSpacing * currentSegmentLength), SecondLineTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
							}
							break;
						case 4:
							switch (currentSegmentIndex)
							{
								case 0:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++) // Определяет кол-во точек знака
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 0.7f) + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										// Параметры: position x position y, {  height (width)  X  weight (length) }
										currentSegmentLength++; // Кол-во знаков
									}
									break;
								case 1:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF((currentGlyphOffset * 0.75f) + (MainTextNumberSpacing * currentSegmentLength), MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 2:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(MainTextSymbolSpacing * currentSegmentLength, MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 3:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(5 + MainTextNumberSpacing * currentSegmentLength, MainTextTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 4:
									// In layout 4 the second line starts at segment index 4, and
									// the later segments continue the count from this reset.
									currentSegmentLength = 0;
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(2 + MainTextNumberSpacing * currentSegmentLength, SecondLineTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 5:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(-1 + MainTextNumberSpacing * currentSegmentLength, SmallTextTopAlign), SmallSymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								case 6:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(-6 + MainTextNumberSpacing * currentSegmentLength, SecondLineTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
								// Index 7 never occurs, because only 7-segment lists reach this
								// layout.
								case 7:
									for (int pointGlyph = 0; pointGlyph < segment.Length; pointGlyph++)
									{
										charList.Add(new RectangleF(new PointF(-4 + MainTextNumberSpacing * currentSegmentLength, SecondLineTopAlign), SymbolSize));
										currentSegmentLength++; // Кол-во знаков для буквы
									}
									break;
							}
							break;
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
		/// Unlike the single-line variant this is an instance method, but it uses only static
		/// sizes.
		/// </summary>
		protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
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
			}
		}

		/// <summary>
		/// Dash segments index _charPositions with no bounds check. Every matched layout gives one
		/// slot per position, dashes included.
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
					for (int i = 0; i < segment.Length; i++) // Заполняем знаки, пока не кончатся введённые символы или позиции
					{
						if (charIndex < plate.Length && _charPositions.Length >= glyphIndex + 1)
						{
							RenderGlyph(gx, ForegroundBrush, plate[charIndex++], _charPositions[glyphIndex]);
						}
						glyphIndex++;
					}
				}
			}
		}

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

			// Restoring the saved transform in finally keeps the caller's Graphics unchanged, even
			// when rendering throws.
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
