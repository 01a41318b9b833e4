/*
 * Plain data carriers for saving an image to a file through a dialog: optional settable inputs,
 * and a result that pairs the dialog outcome with the chosen file name.
 */
using System.Windows.Forms;
using Dalledor;
using Dalledor.Imaging;

namespace CarControl.Imaging
{
    public class SaveImageToFileParameters
    {
        public IImageMatrix CompressedMatrix { get; set; }

        public IWin32Window DialogOwner { get; set; }

        public string InitialFileName { get; set; }

        public string InitialDirectory { get; set; }
    }

    public struct SaveImageToFileResult
    {
        public SaveImageToFileResult(DialogResult dialogResult, string fileName)
        {
            DialogResult = dialogResult;
            FileName = fileName;
        }

        /// <summary>
        /// Leaves FileName null, as does the default struct value.
        /// </summary>
        public SaveImageToFileResult(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
            FileName = null;
        }

        public DialogResult DialogResult { get; }


        public string FileName { get; }
    }
}
