/*
 * Builds a row of four borderless text boxes with dot labels between them, and each box's handlers
 * are bound to that box's index. Key presses are filtered per field. Each text change may move
 * focus on, then raises FieldChangedEvent with the index and text, then the control's own
 * TextChanged. Value and Text read and write the four boxes directly and keep no state of their
 * own, so setting either one raises the per-field events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Dalledor.Controls
{
	/// <summary>
	/// Edits an IPv4 address in four fields of up to three digits. A field that is full, or a typed
	/// dot, moves the caret to the next field. FieldChangedEvent tells which field changed.
	/// </summary>
	[DesignerCategory("")]
	public class IPAddressControl : UserControl
	{
		const int FieldCount = 4;

		readonly TextBox[] _fields = new TextBox[FieldCount];

		public event FieldChangedHandler FieldChangedEvent;

		public IPAddressControl()
		{
			BackColor = SystemColors.Window;
			var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
			for (int i = 0; i < FieldCount; i++)
			{
				if (i != 0)
					layout.Controls.Add(new Label { Text = ".", AutoSize = true, Margin = Padding.Empty, BackColor = SystemColors.Window });

				// This copy of the loop variable gives each lambda its own field index; a for
				// loop's i is shared by all of its iterations.
				int field = i;
				var box = new TextBox
				{
					BorderStyle = BorderStyle.None,
					MaxLength = 3,
					Width = 24,
					TextAlign = HorizontalAlignment.Center,
					Margin = Padding.Empty,
				};
				box.KeyPress += (s, e) => OnFieldKeyPress(field, e);
				box.TextChanged += (s, e) => OnFieldTextChanged(field);
				_fields[i] = box;
				layout.Controls.Add(box);
			}
			Controls.Add(layout);
			Size = new Size(120, 20);
		}

		/// <summary>
		/// The address in the fields; null while a field is empty or above 255.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IPAddress Value
		{
			get
			{
				var bytes = new byte[FieldCount];
				for (int i = 0; i < FieldCount; i++)
				{
					// TryParse fails on empty text and on values over 255, so "256" or an empty
					// field makes the whole value null.
					if (!byte.TryParse(_fields[i].Text, out bytes[i])) return null;
				}
				return new IPAddress(bytes);
			}
			set
			{
				// Only a four-byte address fills the fields; null, or a 16-byte IPv6 address,
				// clears all four.
				byte[] bytes = value?.GetAddressBytes();
				for (int i = 0; i < FieldCount; i++)
					_fields[i].Text = bytes != null && bytes.Length == FieldCount ? bytes[i].ToString() : string.Empty;
			}
		}

		public override string Text
		{
			get => string.Join(".", Array.ConvertAll(_fields, f => f.Text));
			set
			{
				// Missing parts leave fields empty and extra parts are dropped, so "10.0" sets 10,
				// 0, empty, empty.
				var parts = (value ?? string.Empty).Split('.');
				for (int i = 0; i < FieldCount; i++)
					_fields[i].Text = i < parts.Length ? parts[i] : string.Empty;
			}
		}

		void OnFieldKeyPress(int field, KeyPressEventArgs e)
		{
			if (e.KeyChar == '.')
			{
				e.Handled = true;
				// A dot typed in an empty field, or in the last one, is swallowed and focus stays
				// where it is.
				if (field + 1 < FieldCount && _fields[field].TextLength != 0)
					_fields[field + 1].Focus();
			}
			else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		void OnFieldTextChanged(int field)
		{
			var box = _fields[field];
			// Only a focused field moves focus on, so text set through Value or Text does not jump
			// the caret.
			if (box.Focused && box.TextLength == box.MaxLength && field + 1 < FieldCount)
				_fields[field + 1].Focus();

			FieldChangedEvent?.Invoke(field, box.Text);
			OnTextChanged(EventArgs.Empty);
		}
	}
}
