/*
 * Gives stable names to the 16x16 icon images kept in the project resources; each property reads
 * its resource every time it is accessed instead of caching it.
 */
using System.Drawing;
using Recar2.UI.Properties;

namespace Recar2.UI
{
    public static class StandardIcons
    {
        public static Image Settings16x16 => Resources.settings16x16_cyan;
        public static Image Save16x16 => Resources.save16x16_cyan;
        public static Image Info16x16 => Resources.info16x16_cyan;
        public static Image Timer16x16 => Resources.timer16x16_cyan;
        public static Image Start16x16 => Resources.start16x16_cyan;
        public static Image Stop16x16 => Resources.stop16x16_cyan;
        public static Image Pause16x16 => Resources.pause16x16_cyan;
        public static Image Cycle16x16 => Resources.cycle16x16_cyan;
        /// <summary>
        /// The active cycle icon is the only one using an orange image; all the others use cyan
        /// variants.
        /// </summary>
        public static Image Cycle16x16_Active => Resources.cycle16x16_orange;
        public static Image ArowLeft16x16 => Resources.arrow_left16x16_cyan;
        public static Image ArowUp16x16 => Resources.arrow_up16x16_cyan;
        public static Image ArowRight16x16 => Resources.arrow_right16x16_cyan;
        public static Image ArowDown16x16 => Resources.arrow_down16x16_cyan;
        public static Image Copy16x16 => Resources.copy16x16_cyan;
        /// <summary>
        /// Record icons map to generic images: plus for add, remove for remove, pencil for edit.
        /// </summary>
        public static Image AddRecord16x16 => Resources.plus16x16_cyan;
        public static Image RemoveRecord16x16 => Resources.remove16x16_cyan;
        public static Image EditRecord16x16 => Resources.pencil16x16_cyan;
        /// <summary>
        /// HandEdit16x16 and EditRecord16x16 return the same pencil resource.
        /// </summary>
        public static Image HandEdit16x16 => Resources.pencil16x16_cyan;
        public static Image Extra16x16 => Resources.extra16x16_cyan;
    }
}
