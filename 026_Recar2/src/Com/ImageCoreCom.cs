/*
 * COM-creatable entry point exposed through IImageCore. Its method ignores its arguments and
 * returns a new, empty plate list.
 */
using System.Runtime.InteropServices;


namespace Recar2.Com
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IImageCore))]
    [Guid("65354B2F-C3F3-4E3C-8716-BF62BEAC9B46")]    
    internal sealed class ImageCoreCom : IImageCore
    {
        public IPlatesList RecogOneImageFromCh(int channelNum, string fNameToStore = null, string imgType = "jpg", int quality = 85)
        {
            return new PlatesList();
        }
    }
}
