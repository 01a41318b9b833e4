using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Controls
{
	/// <summary>
	/// A text box for a path with a browse button at its right that opens a dialog to pick it.
	/// Text is the path; TextChanged is raised as it changes.
	/// </summary>
	[DesignerCategory("")]
	public abstract class PathTextBox : UserControl
	{
		readonly TextBox _textBox;

		protected PathTextBox()
		{
			var button = new Button { Text = "...", Dock = DockStyle.Right, Width = 24 };
			button.Click += (s, e) => Browse();
			_textBox = new TextBox { Dock = DockStyle.Fill };
			_textBox.TextChanged += (s, e) => OnTextChanged(e);
			Controls.Add(_textBox);
			Controls.Add(button);
			Size = new Size(200, _textBox.PreferredHeight);
		}

		/// <summary>
		/// The description shown in the dialog.
		/// </summary>
		public string DialogDescription { get; set; } = string.Empty;

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override string Text
		{
			get => _textBox.Text;
			set => _textBox.Text = value;
		}

		/// <summary>
		/// Shows the dialog and returns the picked path, or null when it is cancelled.
		/// </summary>
		protected abstract string ShowDialog(string path);

		void Browse()
		{
			string path = ShowDialog(Text);
			if (path != null) Text = path;
		}
	}

	/// <summary>
	/// Picks a file.
	/// </summary>
	[DesignerCategory("")]
	public class FileTextBox : PathTextBox
	{
		public string Filter { get; set; } = string.Empty;

		public bool AddExtension { get; set; }

		public string DefaultExt { get; set; } = string.Empty;

		protected override string ShowDialog(string path)
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.Title = DialogDescription;
				dialog.Filter = Filter;
				dialog.AddExtension = AddExtension;
				dialog.DefaultExt = DefaultExt;
				dialog.FileName = path;
				return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
			}
		}
	}

	/// <summary>
	/// Picks a folder.
	/// </summary>
	[DesignerCategory("")]
	public class FolderTextBox : PathTextBox
	{
		protected override string ShowDialog(string path)
		{
			using (var dialog = new FolderBrowserDialog())
			{
				dialog.Description = DialogDescription;
				dialog.SelectedPath = path;
				return dialog.ShowDialog(this) == DialogResult.OK ? dialog.SelectedPath : null;
			}
		}
	}
}
