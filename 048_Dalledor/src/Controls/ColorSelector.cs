/*
 * Paints a fixed grid of swatches and maps clicks back to them through GetCellBounds, so painting
 * and hit testing use the same layout. The chosen colour lives in one field, and setting it
 * repaints. Painting outlines with the highlight pen each swatch whose ARGB value matches the
 * chosen colour. A click sets Color before raising ColorSelected, so handlers read the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Controls
{
	/// <summary>
	/// A palette of colour swatches shown in the drop-down of a ColorButton. A click on a swatch
	/// picks its colour; Escape asks the owner to close the drop-down.
	/// </summary>
	[DesignerCategory("")]
	public class ColorSelector : Control
	{
		const int Columns = 8;
		const int Cell = 18;
		const int Gap = 2;

		static readonly Color[] Palette =
		{
			Color.White, Color.Silver, Color.Gray, Color.Black, Color.Red, Color.Maroon, Color.Yellow, Color.Olive,
			Color.Lime, Color.Green, Color.Aqua, Color.Teal, Color.Blue, Color.Navy, Color.Fuchsia, Color.Purple,
			Color.Orange, Color.Brown, Color.Pink, Color.Gold, Color.SkyBlue, Color.LightGreen, Color.Beige, Color.DarkSlateGray,
		};

		Color _color;

		public event EventHandler ColorSelected;
		public event EventHandler CloseRequested;

		public ColorSelector()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			// The row count rounds up: 24 colours over 8 columns give 3 rows, and 25 would give 4.
			int rows = (Palette.Length + Columns - 1) / Columns;
			// Each cell takes Cell plus one Gap, and one more Gap closes the far edge: 8 * 20 + 2
			// = 162 wide and 3 * 20 + 2 = 62 high.
			Size = new Size(Columns * (Cell + Gap) + Gap, rows * (Cell + Gap) + Gap);
		}

		public Color Color
		{
			get => _color;
			set
			{
				if (_color == value) return;
				_color = value;
				Invalidate();
			}
		}

		static Rectangle GetCellBounds(int index)
			=> new Rectangle(Gap + (index % Columns) * (Cell + Gap), Gap + (index / Columns) * (Cell + Gap), Cell, Cell);

		int HitTest(Point point)
		{
			for (int i = 0; i < Palette.Length; i++)
			{
				if (GetCellBounds(i).Contains(point)) return i;
			}
			// A point in a gap, or below the last row, hits no swatch.
			return -1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(SystemColors.Window);
			for (int i = 0; i < Palette.Length; i++)
			{
				var bounds = GetCellBounds(i);
				using (var brush = new SolidBrush(Palette[i]))
					e.Graphics.FillRectangle(brush, bounds);
				// Colours are compared by ARGB so that a named colour and an unnamed colour with
				// the same value still match; Color equality also compares names.
				var pen = Palette[i].ToArgb() == _color.ToArgb() ? SystemPens.Highlight : SystemPens.ControlDark;
				// One is taken off the width and height because DrawRectangle covers one pixel
				// past them, which keeps the outline inside the filled cell.
				e.Graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = HitTest(e.Location);
			if (index < 0) return;
			Color = Palette[index];
			ColorSelected?.Invoke(this, EventArgs.Empty);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				CloseRequested?.Invoke(this, EventArgs.Empty);
				// Returning true marks Escape as handled, so the base processing does not act on
				// it too.
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}
	}
}
