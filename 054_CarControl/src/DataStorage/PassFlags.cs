/*
 * Flags enum for passes with None as zero and Inactive as bit 1.
 */
using System;

namespace CarControl.DataStorage
{
    [Flags]
    public enum PassFlags
    {
        None = 0,
        Inactive = 1 // Этот пропуск выключен.
    }
}
