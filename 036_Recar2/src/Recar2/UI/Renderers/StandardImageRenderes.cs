/*
 * One shared NoImageRenderer instance, exposed through the IImageRenderer interface.
 */
namespace Recar2.UI.Renderers
{
    public static class StandardImageRenderes
    {
        public static readonly IImageRenderer NoImage = new NoImageRenderer();
    }
}
