/*
 * Names thirteen reference measures: one; source and target width, height and square; and source
 * diagonal and inverse diagonal forms.
 */
namespace Dalledor.IPL;

public enum RelativeTo
{
    One = 0,

    SourceWidth = 1,

    SourceHeight = 2,

    SourceSquare = 3,

    SourceDiagonal2 = 4,

    SourceDiagonal4 = 5,

    InvSourceDiagonal2 = 6,

    InvSourceDiagonal4 = 7,

    InvSourceHalfDiagonal2 = 8,

    InvSourceHalfDiagonal4 = 9,

    TargetWidth = 10,

    TargetHeight = 11,

    TargetSquare = 12,
}
