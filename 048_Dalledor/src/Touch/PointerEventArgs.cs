/*
 * Carries the state of one pointer event for handlers: an id, flags for range, contact, primary,
 * confidence and cancel, the mouse buttons and a position. The constructor fixes every value
 * except Handled, which handlers may set. Location builds a new Point from X and Y each time it is
 * read.
 */
using System.Drawing;
using System.Windows.Forms;
namespace Dalledor.Touch;

public class PointerEventArgs : EventArgs
{
	public PointerEventArgs(
		int pointerId,
		bool isNew, bool isInRange, bool isInContact,
		MouseButtons buttons,
		bool isPrimary, bool hasConfidence, bool isCanceled,
		int x, int y)
	{
		PointerId = pointerId;
		IsNew = isNew;
		IsInRange = isInRange;
		IsInContact = isInContact;
		Buttons = buttons;
		IsPrimary = isPrimary;
		HasConfidence = hasConfidence;
		IsCanceled = isCanceled;
		X = x;
		Y = y;
	}

	public int PointerId { get; }
	public bool IsNew { get; }
	public bool IsInRange { get; }
	public bool IsInContact { get; }
	public MouseButtons Buttons { get; }
	public bool IsPrimary { get; }
	public bool HasConfidence { get; }
	public bool IsCanceled { get; }
	public int X { get; }
	public int Y { get; }
	public Point Location => new Point(X, Y);
	public bool Handled { get; set; }
}
