/*
 * Maps the characters of a plate string to another string.
 */
namespace CarControl.Services
{
    public interface IPlateCharConverter
    {
    	string Convert(string plate);
    }
}
