using System;
using Dalledor.Verify;

namespace Recar2
{
    [Serializable]
	public class StencilSymbol
	{
		/// <summary>
		/// The positions are only required to be non-negative. Nothing ties StencilPosition to the
		/// symbol's index in PlateStencilData.Symbols, which comes from line order.
		/// </summary>
		public StencilSymbol(int stencilPosition, int lineIndex, int linePosition, AlphabetGroup alphabetGroup, double left, double top, double right, double bottom)
		{
            Argument.IsNotNegative(stencilPosition, "stencilPosition");
            Argument.IsNotNegative(lineIndex, "lineIndex");
            Argument.IsNotNegative(linePosition, "linePosition");
            Argument.IsNotNull(alphabetGroup, "alphabetGroup");
			// The box needs positive width and height, so equal edges are rejected. The
			// coordinates are otherwise not limited here.
			Argument.IsInRange(right > left, "right", "right должен быть больше, чем left");
			Argument.IsInRange(bottom > top, "bottom", "bottom должен быть больше, чем top");

			StencilPosition = stencilPosition;
            LineIndex = lineIndex;
            LinePosition = linePosition;
            AlphabetGroup = alphabetGroup;

			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

        /// <summary>
        /// Индекс позиции ячейки в трафарете. Нулевая позиция - ячейка, левее которой нет ни одной ячейки.
        /// </summary>
        public int StencilPosition { get; }

        /// <summary>
        /// Индекс строки, для которой определена ячейка. Нулевой индекс означает первую строку (например, в "707 XYZ 50" первая строка - "707", вторая - "XYZ 50").
        /// </summary>
        public int LineIndex { get; }

        /// <summary>
        /// Индекс позиции ячейки в строке трафарета. В разделенном пробелами второго номера "XYZ 50" "XYZ" будет позиция 0, а "50" - позиция 1.
        /// И <see cref="LinePosition"/>, и <see cref="LineIndex"/> могут быть 0 одновременно - это значит, что символ относится к первой строке, и находится в первой позиции.
        /// </summary>
        public int LinePosition { get; }

        /// <summary>
        /// Группа алфавита для данного символа
        /// </summary>
        public AlphabetGroup AlphabetGroup { get; }

		public double Left { get; }

		public double Right { get; }

		public double Top { get; }

		public double Bottom { get; }

		public override string ToString()
		{
			return $"Pos:{StencilPosition}, L:{Left}, T:{Top}, R:{Right}, B:{Bottom}";
		}
	}
}
