/*
 * Imaging option enumerations, each numbered from zero in declared order; the backlight,
 * defogging, stabilization and tone enums put Off at 0, while AutoFocusMode and WhiteBalanceMode
 * put Auto there.
 */
namespace Dalledor.Onvif.Imaging;

public enum AFModes
{
    OnceAfterMove
}

public enum AutoFocusMode
{
    Auto,
    Manual
}

public enum BacklightCompensationMode
{
    Off,
    On
}

public enum DefoggingMode
{
    Off,
    On,
    Auto
}

public enum ImageStabilizationMode
{
    Off,
    On,
    Auto,
    Extended
}

public enum IrCutFilterAutoBoundaryType
{
    Common,
    ToOn,
    ToOff,
    Extended
}

public enum ToneCompensationMode
{
    Off,
    On,
    Auto
}

public enum WhiteBalanceMode
{
    Auto,
    Manual
}
