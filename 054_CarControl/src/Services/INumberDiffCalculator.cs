/*
 * Returns a double measure of the difference between two number strings.
 */
namespace CarControl.Services
{
    public interface INumberDiffCalculator
    {
        double CalculateDiff(string number1, string number2);
    }
}
