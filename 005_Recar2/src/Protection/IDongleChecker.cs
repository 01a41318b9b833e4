/*
 * Reports through one read-only property whether a dongle is present.
 */
namespace Recar2.Protection
{
    internal interface IDongleChecker
    {
        bool IsPresent { get; }
    }
}
