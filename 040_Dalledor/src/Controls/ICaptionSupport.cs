/*
 * Lets an object expose a read-only caption string.
 */
namespace Dalledor.Controls;

public interface ICaptionSupport
{
    string Caption{ get; }
}
