/*
 * Scroll bar abstraction wrapping a WinForms Control, with bounds, orientation, value range, small
 * and large steps, enabled and visible state, and ValueChanged; implementers are disposable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Controls
{
	public interface IScrollBar : IDisposable
	{
		event EventHandler ValueChanged;

		Control Control { get; }
		Control Parent { get; set; }
		Rectangle Bounds { get; set; }
		Orientation Orientation { get; }
		int Value { get; set; }
		int MinValue { get; set; }
		int MaxValue { get; set; }
		int SmallChange { get; set; }
		int LargeChange { get; set; }
		bool IsEnabled { get; set; }
		bool IsVisible { get; set; }
	}
}
