/*
 * Where a decision came from; Recognition is 0.
 */
namespace CarControl.Recognition
{
    public enum DecisionSource
    {
        Recognition,
        Request,
        Plugin
    }
}
