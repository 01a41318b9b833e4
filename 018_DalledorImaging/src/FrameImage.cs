/*
 * A Windows Forms image control that draws a collection of rectangular frames over a video image
 * and lets the user select, move and resize them with the mouse. The mouse handlers drive a shared
 * Tracker: a left press hit-tests the frames, selects the nearest one and starts tracking, moves
 * drag it, and the release commits its bounds. Changes reported by the frame collection can clear
 * the selection, raise the position event and trigger a repaint. When frame validation is on,
 * painting first moves frames that lie outside the matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using System.ComponentModel;

namespace Dalledor.Imaging
{
	[ToolboxBitmap(typeof(FrameImage), "Dalledor.Imaging.Resources.image.bmp")]
	public class FrameImage : VideoImage
	{
		private static readonly ILog Log = LogManager.GetLog(typeof(FrameImage));

		private readonly Tracker _tracker;

		private bool _framesVisible;
		private FramePixel _framePixel;
		private Color _selectionColor;
		private Int32 _selectionPenWidth;
		/// <summary>
		/// Index into Frames, or -1 when no frame is selected.
		/// </summary>
		private Int32 _selectedIndex;
		private Boolean _frameValidation;		

		public FrameImage()
		{
			_selectedIndex = -1;
			_selectionColor = Color.Red;
			_selectionPenWidth = 2;
			_framePixel = FramePixel.Screen;
			
			FrameUpdate = true;
			_framesVisible = true;
			// The tracker gets the same FramePixel as the control, and the FramePixel setter keeps
			// the two in step.
			_tracker = new Tracker(CoordConverter)
			{
				FramePixel = _framePixel
			};
			Frames = new FrameCollection(this);
			_frameValidation = false;

			// Frame edits inside the collection reach the control only through this subscription.
			Frames.FrameChanged += _frames_OnFrameChanged;
		}

		/// <summary>
		/// Шрифт координат.
		/// </summary>
		[Category("Appearance")]
		public Font CoordsFont { get; set; } = new Font("Verdana", 8);

		/// <summary>
		/// Faturizes whether frames displayed or not.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		public Boolean FramesVisible
		{
			get { return _framesVisible; }
			set
			{
				if (value == _framesVisible)
					return;
				_framesVisible = value;
				// FrameUpdate gates the repaint here, while setters such as SelectionColor repaint
				// whatever its value.
				if (FrameUpdate)
					Invalidate();
			}
		}

		/// <summary>
		/// Frame position resolution.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(FramePixel.Screen)]
		[Description("Frame position resolution.")]
		public FramePixel FramePixel
		{
			get { return _framePixel; }
			set
			{
				if (value == _framePixel)
					return;
				_framePixel = value;
				_tracker.FramePixel = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Selection frame color.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Red")]
		[Description("Selection frame color.")]
		public Color SelectionColor
		{
			get { return _selectionColor; }
			set
			{
				if (value == _selectionColor)
					return;
				_selectionColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Selection frame pen width.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(2)]
		[Description("Selection frame pen width.")]
		public Int32 SelectionPenWidth
		{
			get { return _selectionPenWidth; }
			set
			{
				if (value == _selectionPenWidth)
					return;
				_selectionPenWidth = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Selection marker size.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(5)]
		[Description("Selection marker size.")]
		public Int32 MarkerSize
		{
			get { return _tracker.MarkerSize; }
			set
			{
				if (value == _tracker.MarkerSize)
					return;
				_tracker.MarkerSize = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Проверка фреймов на то, выходят ли они за рамки матрицы.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Проверка фреймов на то, выходят ли они за рамки матрицы.")]
		public Boolean FrameValidation
		{
			get { return _frameValidation; }
			// Nothing is repainted here, so a change takes effect at the next paint.
			set { _frameValidation = value; }
		}

		/// <summary>
		/// Способ отображения трекера.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(typeof(TrackerDrawMode), "Normal")]
		[Description("Способ отображения трекера.")]
		public TrackerDrawMode TrackerDrawMode { get; set; }

		/// <summary>
		/// Selected frame index.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Int32 SelectedFrameIndex
		{
			get { return _selectedIndex; }
			set
			{
				// The valid range is -1 to Count-1, so when Frames is empty only -1 is accepted.
				Verify.Argument.IsInRange(-1, value, Frames.Count - 1, "value");
				if (value == _selectedIndex)
					return;

				// Subscribers to the "selecting" event see the old index, and those to the
				// "selected" event see the new one.
				OnSelectingFrameIndexChanged(new FrameEventArgs(SelectedFrameIndex));
				_selectedIndex = value;
				OnSelectedFrameIndexChanged(new FrameEventArgs(SelectedFrameIndex));
			}
		}

		/// <summary>
		/// Selectded frame.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Frame SelectedFrame
		{
			get
			{
				if (SelectedFrameIndex < 0)
					return null;
				return Frames[SelectedFrameIndex];
			}
			set
			{
				if (value == null)
					SelectedFrameIndex = -1;
				else
				{
					Int32 index = Frames.IndexOf(value);
					Verify.Argument.IsFalse(index == -1, "value", "Рамка не найдена");
					SelectedFrameIndex = index;
				}
			}
		}

		/// <summary>
		/// Frame collection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FrameCollection Frames { get; }

		/// <summary>
		/// Force refresh.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		public Boolean FrameUpdate { get; set; }

		/// <summary>
		/// Occurs when the selected frame index changes.
		/// </summary>
		[Category("Frames")]
		public event EventHandler<FrameEventArgs> SelectingFrameIndexChanged;

		/// <summary>
		/// Occurs when the selected frame index changes.
		/// </summary>
		[Category("Frames")]
		public event EventHandler<FrameEventArgs> SelectedFrameIndexChanged;

		/// <summary>
		/// Occurs when the selected frame position changes.
		/// </summary>
		[Category("Frames")]
		public event EventHandler<FrameEventArgs> SelectedFramePositionChanged;

		/// <summary>
		/// A selected frame that becomes invisible is deselected, which raises both selection
		/// events with -1 as the new index. The position event fires only when the change concerns
		/// the selected frame.
		/// </summary>
		private void _frames_OnFrameChanged(Object sender, FrameEventArgs args)
		{
			if (SelectedFrame != null && !SelectedFrame.Visible)
				SelectedFrame = null;

			var handler = SelectedFramePositionChanged;
			if (args.FrameIndex == SelectedFrameIndex && handler != null)
				handler(this, args);

			if (FrameUpdate)
				Invalidate();
		}

		/// <summary>
		/// With validation on, a frame is relocated to (20,20) if any of its edges is beyond the
		/// matrix width or height. For example, with a 640-wide matrix, a frame whose right edge is
		/// 700 is moved. Exceptions are logged so that painting still continues.
		/// </summary>
		protected override void OnPaint(PaintEventArgs args)
		{
			if (_frameValidation)
			{
				try
				{
					foreach (var frame in Frames)
					{
						if (frame != null)
						{
							if (frame.Rect.Left <= this.Matrix.Width &&
								frame.Rect.Right <= this.Matrix.Width &&
								frame.Rect.Top <= this.Matrix.Height &&
								frame.Rect.Bottom <= this.Matrix.Height)
								continue;
							frame.Location = new Point(20,20);
						}
					}
				}
				catch (Exception ex)
				{
					Log.Warn("Exception in FrameImage.OnPaint().", ex);
				}
			}
			base.OnPaint(args);
		}

		/// <summary>
		/// D3D throws NotSupportedException, and any unlisted renderer value falls back to GDI+.
		/// </summary>
		protected override IImageRenderer GetRenderer(ImageRenderer renderer)
		{
			switch (renderer)
			{
				case ImageRenderer.GDI:
					return new GdiFrameImageRenderer<FrameImage>(this);
				case ImageRenderer.GDIPlus:
					return new GdiPlusFrameImageRenderer<FrameImage>(this);
				case ImageRenderer.D3D:
					throw new NotSupportedException();
				default:
					return new GdiPlusFrameImageRenderer<FrameImage>(this);
			}
		}

		protected override void OnMouseDown(MouseEventArgs args)
		{
			// Clicking where no frame is hit sets the selection to null, so a click on empty space
			// clears it.
			if ((args.Button & MouseButtons.Left) == MouseButtons.Left && _framesVisible)
			{
				try
				{
					Frame frame = HitTestFrame(new Point(args.X, args.Y));
					SelectedFrame = frame;
					if (frame != null)
					{
						Rectangle area = frame.RangeRect;
						// A frame without its own range is limited to the whole control in Screen
						// mode, or to the whole matrix in Matrix mode.
						if (area.IsEmpty)
						{
							switch (FramePixel)
							{
								case FramePixel.Screen:
									area = new Rectangle(0, 0, Width, Height);
									break;
								case FramePixel.Matrix:
									area = new Rectangle(0, 0, Matrix.Width, Matrix.Height);
									break;
							}
						}
						Cursor = _tracker.StartTrack(new Point(args.X, args.Y), frame.Rect, area, frame.MinSize, frame.Specified, SelectedFrame.Outline, frame.Ratio);
					}
				}
				catch (Exception ex)
				{
					Log.Warn("Exception in FrameImage.OnMouseDown.", ex);
				}
			}
			base.OnMouseDown(args);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) != 0 && SelectedFrame != null)
			{
				try
				{
					Rectangle res = _tracker.StopTrack();
					// Bounds are committed with the constrained SetBounds only if the tracker
					// reports a change.
					if (_tracker.Changed)
					{
						SelectedFrame.SetBounds(res.X, res.Y, res.Width, res.Height, BoundsSpecified.All);
						Invalidate();
					}
				}
				catch (Exception ex)
				{
					Log.Warn("Exception in FrameImage.OnMouseUp.", ex);
				}
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (SelectedFrame != null && _framesVisible)
			{
				try
				{
					if (_tracker.Tracking)
					{
						// The tracker returns the cursor that matches the current drag state.
						Cursor = _tracker.MoveTrack(e.Location);

						// In Normal draw mode the frame follows the drag live with unconstrained
						// bounds. The constrained bounds are applied only at mouse up.
						if (_tracker.Changed && (TrackerDrawMode == TrackerDrawMode.Normal))
						{
							Rectangle res = _tracker.FrameRect;
							SelectedFrame.SetBoundsUnconstrained(res.X, res.Y, res.Width, res.Height, BoundsSpecified.All);
							Invalidate();
						}
					}
					else
						Cursor = _tracker.GetCursor(e.Location, SelectedFrame);
				}
				catch (Exception ex)
				{
					Log.Warn("Exception in FrameImage.OnMouseMove.", ex);
				}
			}
			else
				base.OnMouseMove(e);
		}

		protected virtual void OnSelectingFrameIndexChanged(FrameEventArgs args)
		{
			SelectingFrameIndexChanged.Raise(this, args);
		}

		protected virtual void OnSelectedFrameIndexChanged(FrameEventArgs args)
		{
			// The repaint happens before subscribers are notified.
			Invalidate();
			SelectedFrameIndexChanged.Raise(this, args);
		}

		/// <summary>
		/// Only unlocked, visible frames that the tracker hits are candidates, and the one with the
		/// smallest tracker distance wins. Because the comparison is strict, a tie keeps the
		/// earlier frame in collection order. Returns null if no frame is hit.
		/// </summary>
		private Frame HitTestFrame(Point p)
		{
			Frame res = null;
			Int32 distance = Int32.MaxValue;
			foreach (var frame in Frames.Where(frame => !frame.Locked && frame.Visible && _tracker.HitTest(p, frame)))
			{
				Int32 d = _tracker.GetDistances(p, frame.Rect);
				if (d < distance)
				{
					distance = d;
					res = frame;
				}
			}

			return res;
		}

		/// <summary>
		/// Called by code in the same assembly when the collection changes, and it respects
		/// FrameUpdate.
		/// </summary>
		internal void OnChangeFrameCollection()
		{
			if (FrameUpdate)
				Invalidate();
		}
	}
}
