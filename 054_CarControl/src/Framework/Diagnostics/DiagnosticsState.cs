/*
 * The four diagnostic states: Unknown, OK, Warning and Error.
 */
namespace CarControl.Framework.Diagnostics
{
    public enum DiagnosticsState
    {
        Unknown,
        OK,
        Warning,
        Error
    }
}
