// Stand-in for TextBox.PlaceholderText, which WinForms has from .NET Core 3.0 on and .NET Framework
// 4.8 and mono lack. The text is kept per text box; on Windows it is shown as the edit control's
// cue banner (EM_SETCUEBANNER), set again whenever the handle is made.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
	static class TextBoxPlaceholderTextExtensions
	{
		const int EM_SETCUEBANNER = 0x1501;

		static readonly ConditionalWeakTable<TextBox, string> Texts = new ConditionalWeakTable<TextBox, string>();

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

		extension(TextBox textBox)
		{
			public string PlaceholderText
			{
				get => Texts.TryGetValue(textBox, out var text) ? text : string.Empty;
				set
				{
					bool known = Texts.TryGetValue(textBox, out _);
					Texts.Remove(textBox);
					Texts.Add(textBox, value ?? string.Empty);
					if (!known)
						textBox.HandleCreated += (s, e) => ShowCueBanner((TextBox)s);
					ShowCueBanner(textBox);
				}
			}
		}

		static void ShowCueBanner(TextBox textBox)
		{
			if (textBox.IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT)
				SendMessage(textBox.Handle, EM_SETCUEBANNER, IntPtr.Zero, textBox.PlaceholderText);
		}
	}
}
