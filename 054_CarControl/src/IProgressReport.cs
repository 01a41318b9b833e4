/*
 * One progress step: a message and a percent as a double.
 */
namespace CarControl
{
    public interface IProgressReport
    {
        string Message { get; }

        double Percent { get; }
    }
}
