using System;

namespace Native;

/// <summary>
/// Combine members with |. Every member is one distinct bit, so testing a single member by mask is
/// exact.
/// </summary>
[Flags]
enum TABLET : uint
{
    DISABLE_PRESSANDHOLD = 0x00000001,      /* disables press and hold (right-click) gesture */
    DISABLE_PENTAPFEEDBACK = 0x00000008,    /* disables UI feedback on pen up (waves) */
    DISABLE_PENBARRELFEEDBACK = 0x00000010, /* disables UI feedback on pen button down (circle) */
    DISABLE_TOUCHUIFORCEON = 0x00000100,    /* forces the display of the touch UI */
    DISABLE_TOUCHUIFORCEOFF = 0x00000200,   /* turns off the touch UI */
    DISABLE_TOUCHSWITCH = 0x00008000,
    DISABLE_FLICKS = 0x00010000,            /* disables pen flicks (back, forward, drag down) */
    ENABLE_FLICKSONCONTEXT = 0x00020000,    /* enables pen flicks in context instead of using the system metrics */
    ENABLE_FLICKLEARNINGMODE = 0x00040000,  /* (internal only) - enables the flick training mode for the UI */
    DISABLE_SMOOTHSCROLLING = 0x00080000,   /* disables smooth scrolling and uses a discrete THUMB_WHEEL content/line instead */
    DISABLE_FLICKFALLBACKKEYS = 0x00100000,  /* calls SendInput to send the fallback keys when flicks are disabled. requires either of the above flicks flags */
    ENABLE_MULTITOUCHDATA = 0x01000000       /* changes WM_TOUCH message to have dwExtraInfo contain an internal Ink Pointer Id */
}
