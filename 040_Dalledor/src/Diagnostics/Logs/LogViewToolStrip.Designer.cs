namespace Dalledor.Diagnostics.Logs
{
    using System.Drawing;
    using System.Windows.Forms;
    using Dalledor.Localization;

    public partial class LogViewToolStrip
    {
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope(typeof (LogViewToolStrip).FullName);

        private static readonly Bitmap ICON_FATAL_16 = new Icon(Properties.Resources.fatal, 16, 16).ToBitmap();
        private static readonly Bitmap ICON_ERROR_16 = new Icon(Properties.Resources.error, 16, 16).ToBitmap();
        private static readonly Bitmap ICON_WARNING_16 = new Icon(Properties.Resources.warning, 16, 16).ToBitmap();
        private static readonly Bitmap ICON_INFO_16 = new Icon(Properties.Resources.info, 16, 16).ToBitmap();
        private static readonly Bitmap ICON_DEBUG_16 = new Icon(Properties.Resources.debug, 16, 16).ToBitmap();
        private static readonly Bitmap ICON_FILTER = Properties.Resources.filter.ToBitmap();
    }
}
