/*
 * Declares a three-way test outcome: not supported, success or failure.
 */
namespace Dalledor.Video.IPConf
{
    public enum TestResult
    {
        NotSupported,
        Success,
        Failure
    }
}
