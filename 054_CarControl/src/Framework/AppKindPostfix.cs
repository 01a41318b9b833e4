/*
 * Lists the two application kinds: Automarshal and Roadmarshal.
 */
namespace CarControl.Framework
{
    public enum AppKindPostfix
    {
        Automarshal,
        Roadmarshal
    }
}
