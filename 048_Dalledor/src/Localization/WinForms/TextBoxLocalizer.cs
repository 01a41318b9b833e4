/*
 * Decides which controls this localizer handles (text boxes) and creates their localization
 * bindings. TryLocalizeText and then the placeholder step may each add to one shared list, which
 * is created only on first use. A text box with no string ids in either place yields null.
 */
#nullable enable

using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms;

internal class TextBoxLocalizer : ControlLocalizer
{
    public static TextBoxLocalizer Instance { get; } = new();

    protected override bool CanLocalize(Control control)
    {
        return control is TextBox;
    }

    private static bool TryLocalizePlaceholderText(
        ref List<LocalizationBinding>? list,
        LocalizationScope scope,
        TextBox textBox)
    {
        // The placeholder's text is kept as the fallback. For "%Hint%", the fallback is the marked
        // text "%Hint%" itself.
        var fallback = textBox.PlaceholderText;
        if (Utility.ExtractStringId(textBox.PlaceholderText) is not { } stringId) return false;

        (list ??= new List<LocalizationBinding>()).Add(
            new TextBoxPlaceholderTextLocalizationBinding(textBox, GetStringId(scope, stringId), fallback));
        return true;
    }

    protected override IReadOnlyCollection<LocalizationBinding>? CreateBindings(LocalizationScope scope, Control control)
    {
        if (control is not TextBox textBox) return null;
        List<LocalizationBinding>? list = null;
        TryLocalizeText(ref list, scope, textBox);
        TryLocalizePlaceholderText(ref list, scope, textBox);
        return list;
    }
}
