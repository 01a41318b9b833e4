/*
 * Saves an image to a file after user interaction. There are two overloads: one takes an
 * IImageMatrix and the other takes ImageData. Both have optional parameters and return a
 * SaveImageToFileResult.
 */
using System.Threading.Tasks;
using Dalledor.Imaging;

namespace CarControl.Imaging
{
    public interface IImageSaveUserInteractionService
    {
        Task<SaveImageToFileResult> SaveImageToFileAsync(IImageMatrix imageMatrix, SaveImageToFileParameters parameters = null);

        Task<SaveImageToFileResult> SaveImageToFileAsync(ImageData imageData, SaveImageToFileParameters parameters = null);
    }
}
