/*
 * What happens when a saved image's file already exists.
 */
namespace CarControl.Imaging
{
    public enum SaveImageFileMode
    {
        Overwrite,
        SaveBothCopies
    }
}
