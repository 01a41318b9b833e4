/*
 * Gesture status bit flags built by shifting 1. The set bits are 0, 3, 4, 8, 9, 15 through 20, and
 * 24, so values combine with bitwise OR without overlapping.
 */
using System;

namespace Dalledor.Touch {
    [Flags] 
    public enum QuerySystemGestureStatusFlags {
        None = 0,

        DisablePressHold = (1<<0),
        DisablePenTapFeedback = (1<<3),
        DisablePenBarrelFeedback = (1<<4),
        DisableTouchUiForceOn = (1<<8),
        DisableTiouchUiForceOff = (1<<9),
        DisableTouchSwitch = (1<<15),
        DisableFlicks = (1<<16),
        EnableFlicksOnContext = (1<<17),
        EnableFlickLearningMode = (1<<18),
        DisableSmoothScrolling = (1<<19),
        DisableFlickFallbackKeys = (1<<20),
        EnableMultiTouchData = (1<<24)
    }
}
