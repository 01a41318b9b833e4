/*
 * A row controller that also reports a validation status: Ok, Dublicate or Empty.
 */
namespace CarControl.Controls
{
    public interface IValidatedRowController : IRowController
    {
        RowValidatedStatus ValidatedStatus { get; }
    }
}
