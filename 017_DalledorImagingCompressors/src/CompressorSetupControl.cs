using System.Linq;
using System.Windows.Forms;
using Dalledor.Setup;
using Dalledor.Setup.Settings;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, представляющий настройки для компрессора {@link Compressor}.
    /// </summary>
    public partial class CompressorSetupControl : SettingsSetupControl
    {
        /// <summary>
        /// The constructor creates a new instance of the CompressorSetupControl class based on compressor 
        /// <paramref name="compressor"/>.
        /// </summary>
        /// <param name="compressor">Компрессор.</param>
        public CompressorSetupControl(IMatrixCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");

            InitializeComponent();
            // Lists the compressor's current settings. For JpegCompressorInfo each setting writes
            // changes back into the info, so edits reach the compressor.
            SetSettingList(compressor.Info.Settings.AsEnumerable());
            BufferedMode = true;
        }
    }
}
