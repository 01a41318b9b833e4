namespace Recar2.Algorithms;


/// <summary>
/// Общая часть информации о различных типах эталонных номерных знаков
/// </summary>
public enum StencilPolarity
	{
		/// <summary>
		/// Ink colour on background colour; a template of one polarity is the inverse image of the
		/// other.
		/// </summary>
		BlackOnWhite,
		WhiteOnBlack
	}

/// <summary>
/// Unknown is the zero member, so a default or unset value falls into it rather than into Digit or
/// Letter.
/// </summary>
public enum StencilSymbolType
	{
		Unknown,
		Digit,
		Letter
	}
