/*
 * Bit flags for gesture and touch options; each non-None member is a single distinct bit, so
 * values combine with bitwise OR, for example DisablePressHold | DisableFlicks is 0x00010001.
 */
using System;

namespace Dalledor.Touch
{
	[Flags]
	public enum QuerySystemGestureStatusFlags
	{
		None = 0x00000000,

		DisablePressHold = 0x00000001,
		DisablePenTapFeedback = 0x00000008,
		DisablePenBarrelFeedback = 0x00000010,

		DisableTouchUiForceOn = 0x00000100,

		DisableTiouchUiForceOff = 0x00000200,

		DisableTouchSwitch = 0x00008000,

		DisableFlicks = 0x00010000,

		EnableFlicksOnContext = 0x00020000,

		EnableFlickLearningMode = 0x00040000,

		DisableSmoothScrolling = 0x00080000,

		DisableFlickFallbackKeys = 0x00100000,

		EnableMultiTouchData = 0x01000000,
	}
}
