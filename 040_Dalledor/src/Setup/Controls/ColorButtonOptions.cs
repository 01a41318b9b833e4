/*
 * Extended ColorButton options: applying them fixes the button width at 80 and clears the right
 * anchor, so the button keeps that width when its parent widens.
 */
namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Dalledor.Controls;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="ColorButton"/>.
    /// </summary>
    public sealed class ColorButtonOptions : SettingControlOptionsEx<ColorButton>
    {
        public ColorButtonOptions(ISettingControlProvider provider)
            : base(provider)
        {
        }

        public override void ApplyTo(ColorButton control)
        {
            control.Width = 80;
            control.Anchor &= ~AnchorStyles.Right;
        }
    }
}
