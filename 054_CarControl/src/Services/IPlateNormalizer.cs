/*
 * Returns a normalized form of a plate string.
 */
namespace CarControl.Services
{
    public interface IPlateNormalizer
    {
        string Normalize(string plate);
    }
}
