/*
 * Flags where Standard is 1, LPRNet is 2, and StandardAndLPRNet sets both bits to give 3, so each
 * method can be tested separately.
 */
using System;
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.RecogStencil.RecognitionMethod")]
    [Flags]
    public enum RecognitionMethod
    {
        [StringId("Standard")] Standard = 1,

        [StringId("LPRNet")] LPRNet = 1 << 1,

        [StringId("StandardAndLPRNet")] StandardAndLPRNet = Standard | LPRNet
    }
}
