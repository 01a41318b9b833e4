/*
 * Lets any type expose a settable integer OrderId that gives its position.
 */
namespace CarControl.Extensions
{
    public interface ISorted
    {
        int OrderId { get; set; }
    }
}
