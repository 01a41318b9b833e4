/*
 * The four corner positions for metadata.
 */
namespace CarControl.Framework
{
    public enum MetadataPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
