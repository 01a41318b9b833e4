/*
 * Values carry no explicit numbers, so Auto is 0 and is what default(ScrollBarVisibility) gives.
 */
namespace Dalledor.Widgets
{
    public enum ScrollBarVisibility
    {
        Auto,
        Always,
        Never
    }
}
