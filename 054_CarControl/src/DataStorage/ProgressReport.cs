/*
 * A mutable message-and-percent pair for progress. Both are set in the constructor and can be
 * replaced through the properties without any checks.
 */
namespace CarControl.DataStorage
{
    public class ProgressReport : IProgressReport
    {
        private string _message;
        private double _percent;

        public ProgressReport(string message, double percent)
        {
            _message = message;
            _percent = percent;
        }

        public string Message { get => _message; set => _message = value; }
        public double Percent { get => _percent; set => _percent = value; }
    }
}
