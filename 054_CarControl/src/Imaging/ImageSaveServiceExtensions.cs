/*
 * Saves an image through an IImageSaveService into a file, either replacing an existing file or
 * picking a free numbered name so that both copies are kept.
 */
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Imaging;

namespace CarControl.Imaging
{
    public static class ImageSaveServiceExtensions
    {
        private const int FileAlreadyExistsHResult = unchecked((int) 0x80070050);

        public static async Task SaveImageToFileAsync<T>(this IImageSaveService<T> imageSaveService, T image,
                                                   string format, string fileName,
                                                   SaveImageFileMode saveMode = SaveImageFileMode.Overwrite)
        {
            Verify.Argument.IsNotNull(imageSaveService, nameof(imageSaveService));
            Verify.Argument.IsNeitherNullNorWhitespace(format, nameof(format));
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            // A mode other than these two cases matches no branch and writes nothing.
            switch (saveMode)
            {
                case SaveImageFileMode.Overwrite:
                {
                    // FileMode.Create truncates an existing file, and FileShare.None keeps other
                    // openers out while the image is written.
                    using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write,
                        FileShare.None))
                    {
                        await imageSaveService.SaveAsync(image, format, stream).ConfigureAwait(false);
                    }

                    break;
                }
                case SaveImageFileMode.SaveBothCopies:
                {
                    int savingAttemptNumber = 0;
                    while (true)
                    {
                        // Attempt 0 uses the given name; later attempts insert a counter before
                        // the extension in the same folder, e.g. C:\img\a.jpg becomes C:\img\a
                        // (1).jpg, then a (2).jpg.
                        string currentFileName = (savingAttemptNumber > 0)
                            ? Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName))
                              + $" ({savingAttemptNumber})" + Path.GetExtension(fileName)
                            : fileName;

                        if (File.Exists(currentFileName))
                        {
                            ++savingAttemptNumber;
                            continue;
                        }

                        try
                        {
                            // CreateNew refuses an existing file, which covers a file that appears
                            // between the Exists check and this open. That IOException is matched
                            // by HResult below and only moves on to the next number; any other
                            // exception ends the save.
                            using (FileStream stream = new FileStream(currentFileName, FileMode.CreateNew,
                                FileAccess.Write, FileShare.None))
                            {
                                await imageSaveService.SaveAsync(image, format, stream).ConfigureAwait(false);
                            }

                            break;
                        }
                        catch (IOException exc) when (exc.HResult == FileAlreadyExistsHResult)
                        {
                            ++savingAttemptNumber;
                        }
                    }

                    break;
                }
            }
        }
    }
}
