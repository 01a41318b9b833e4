/*
 * Defines a contract with one readable and writable boolean flag, IsSuspendProcessing.
 */
namespace Recar2.Algorithms;

public interface IExternalProcessing
{
    bool IsSuspendProcessing { get; set; }
}
