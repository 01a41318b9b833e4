/*
 * An image of a plate with width, height and raw bytes, linked to image and plate data ids.
 */
namespace CarControl.DataStorage
{
    public interface IPlateImage
    {
        long Id { get; }
        
        int Width { get; }
        
        int Height { get; }

        byte[] ImageData { get; }

        long ImageId { get; }

        long PlateDataId { get; }
    }
}
