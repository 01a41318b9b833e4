/*
 * Flag kinds for one stencil family, numbered 0 to 7; None is zero, so it is the default.
 */
namespace Recar2.Controls.Stencils;

public enum AeFlagType
{
    None,
    IsExport,
    IsForegroundBlackDubai,
    IsForegroundBlackSymbol,
    IsForegroundWhiteDubai,
    IsForegroundWhiteSymbol,
    IsForegroundWhiteSymbolAD,
    IsForegroundWhiteSymbolUAE
}
