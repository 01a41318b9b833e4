/*
 * Derives from the Windows Forms TextBox without adding or changing any behavior.
 */
namespace Recar2.UI
{
    public class TextBox : System.Windows.Forms.TextBox { }
}
