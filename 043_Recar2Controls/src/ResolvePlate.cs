/*
 * Three ways to resolve a plate; Auto is zero, the default value.
 */
namespace Recar2.Controls;

public enum ResolvePlate
{
    Auto,
    ByStencil,
    ByStencilId
}
