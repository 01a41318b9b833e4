/*
 * A FrameImage control that shows a movable, zoomable sub-rectangle (MatrixRect) of its matrix and
 * lets the mouse drive it according to ScrollStyle. The view is held as an integer zoom level
 * _scale plus a top-left _location. GetScaleRect(ZoomType) turns these into a rectangle that keeps
 * the matrix aspect ratio, shrinks linearly from the full matrix at level 0 to a 15-pixel floor at
 * the top level, and stays inside the matrix. Left-drag draws a rubber-band Frame that becomes the
 * view on release, right click and the wheel step the level, and middle-drag pans.
 */
namespace Dalledor.Imaging
{
	using Math = System.Math;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Dalledor.Imaging.Design;

	[ToolboxBitmap(typeof(ScrollImage), "Dalledor.Imaging.Resources.image.bmp")]
	[Designer(typeof(ImageDesigner))]
	public class ScrollImage : FrameImage
	{
		#region fields
		/// <summary>
		/// Sets how many levels fit: the top level is min((W − 15) / 5, (H − 15) / 5). Each zoom
		/// step also shifts the origin by this many pixels.
		/// </summary>
		private const int ScaleStep = 5;
		private const int MinWidth = 15;
		private const int MinHeigth = 15;
		/// <summary>
		/// Zoom level, where 0 shows the whole matrix; GetScaleRect keeps it within 0 and the
		/// matrix's top level.
		/// </summary>
		private int _scale;
		private Point _location;
		/// <summary>
		/// Screen point where the left drag started, or the last pan reference point during a
		/// middle drag.
		/// </summary>
		private int _mX;
		private int _mY;
		private Frame _zoomFrame;
		#endregion

		#region ScrollStyle
		[Category("Appearance")]
		[DefaultValue(ScrollStyle.NoScroll)]
		[Localizable(true)]
		public ScrollStyle ScrollStyle { get; set; } = ScrollStyle.NoScroll;
		#endregion

		#region constructor
		public ScrollImage()
		{
			FramePixel = FramePixel.Matrix;
			SizeMode = ImageSizeMode.Zoom;
			// MinimumZoomSize decides which rubber bands are accepted and how far the origin may
			// go; GetScaleRect floors sizes with the MinWidth/MinHeigth constants instead, so
			// changing this property does not move that floor.
			MinimumZoomSize = new Size(MinWidth, MinHeigth);
		}
		#endregion

		#region MinimumZoomSize
		[Category("Behaviour")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Size MinimumZoomSize { get; set; }
		#endregion

		#region MatrixRectPosition
		public Point MatrixRectPosition
		{
			get => MatrixRect.Location;
			set
			{
				// The origin is clamped so that a minimum-size view fits and the size is raised to
				// at least the minimum; GetScaleRect(Rectangle) then derives a level from that
				// size, so the final size snaps to the level grid.
				int x = (value.X < 0) ? 0 : ((value.X > (Matrix.Width - MinimumZoomSize.Width)) ? (Matrix.Width - MinimumZoomSize.Width) : value.X);
				int y = (value.Y < 0) ? 0 : ((value.Y > (Matrix.Height - MinimumZoomSize.Height)) ? (Matrix.Height - MinimumZoomSize.Height) : value.Y);
				int srcW = (MatrixRect.Width < MinimumZoomSize.Width) ? MinimumZoomSize.Width : MatrixRect.Width;
				int srcH = (MatrixRect.Height < MinimumZoomSize.Height) ? MinimumZoomSize.Height : MatrixRect.Height;

				MatrixRect = GetScaleRect(new Rectangle(x, y, srcW, srcH));
			}
		}
		#endregion

		#region Scale
		public int Scale
		{
			get => _scale;
			set
			{
				// Only the lower bound is applied here; GetScaleRect caps the upper bound, so
				// Scale can read back lower than the value set.
				int scale = (value < 0) ? 0 : value;

				if (_scale == scale)
					return;

				_scale = scale;
				MatrixRect = GetScaleRect(ZoomType.None);
			}
		}
		#endregion

		#region ZoomOut/ZoomIn/SetScaleRectParam/MoveScaleRectTo
		/// <summary>
		/// Only rect's location is used; the size comes from the level, which GetScaleRect clamps.
		/// </summary>
		public void SetScaleRectParam(Rectangle rect, int scale)
		{
			_scale = scale;
			_location = rect.Location;
			MatrixRect = GetScaleRect(ZoomType.None);
		}

		public void ZoomOut()
		{
			MatrixRect = GetScaleRect(ZoomType.Out);
		}

		public void ZoomIn()
		{
			MatrixRect = GetScaleRect(ZoomType.In);
		}

		/// <summary>
		/// Derives the level from how much smaller rect is than the matrix. Example: a 320x240
		/// request on a 640x480 matrix gives level min(64, 48) = 48 of 93, and GetScaleRect returns
		/// a 309x232 view.
		/// </summary>
		private Rectangle GetScaleRect(Rectangle rect)
		{
			_scale = Math.Min((Matrix.Width - rect.Width) / ScaleStep, (Matrix.Height - rect.Height) / ScaleStep);
			_location = rect.Location;
			return GetScaleRect(ZoomType.None);
		}

		private Rectangle GetScaleRect(ZoomType type)
		{
			if (Matrix.IsEmpty)
				return Rectangle.Empty;

			// Top level for this matrix; 640x480 gives min(625 / 5, 465 / 5) = 93.
			int scale = Math.Min((Matrix.Width - MinWidth) / ScaleStep, (Matrix.Height - MinHeigth) / ScaleStep);
			int dMin = 0;

			switch (type)
			{
				// At either end of the range a step returns the current rectangle and leaves
				// _scale and _location untouched.
				case ZoomType.Out:
					dMin = -1;

					if (_scale == 0)
						return MatrixRect;

					goto default;

				case ZoomType.In:
					dMin = 1;

					if (_scale == scale)
						return MatrixRect;

					goto default;

				default:

					_scale += dMin;
					_scale = (_scale < 0) ? 0 : ((_scale > scale) ? scale : _scale);

					// Zooming in moves the origin 5 pixels toward the bottom right, and zooming
					// out moves it 5 pixels toward the top left.
					int x = _location.X - dMin * ScaleStep;
					int y = _location.Y - dMin * ScaleStep;
					int srcW = MatrixRect.Width + 2 * dMin * ScaleStep;
					int srcH = MatrixRect.Height + 2 * dMin * ScaleStep;

					// Size falls linearly with the level. Example: 640x480 at level 90 of 93 gives
					// 3*640/93 = 20 by 3*480/93 = 15. When the top level is 0, the matrix is shown
					// whole.
					srcW = (scale == 0) ? Matrix.Width : (scale - _scale) * Matrix.Width / scale;
					srcH = (scale == 0) ? Matrix.Height : (scale - _scale) * Matrix.Height / scale;

					// If the view is relatively wider than the matrix, width is kept and height
					// derived, otherwise the reverse. At the top level both sizes are 0, 0/0 is
					// NaN, the test is false, and the view becomes 15 high and 15*640/480 = 20
					// wide.
					if (((double)Matrix.Width / Matrix.Height) < ((double)srcW / srcH))
					{
						srcW = (srcW < MinWidth) ? MinWidth : srcW;
						srcH = srcW * Matrix.Height / ((Matrix.Width == 0) ? 1 : Matrix.Width);
					}
					else
					{
						srcH = (srcH < MinHeigth) ? MinHeigth : srcH;
						srcW = srcH * Matrix.Width / ((Matrix.Height == 0) ? 1 : Matrix.Height);
					}

					x = (x < 0) ? 0 : x;
					y = (y < 0) ? 0 : y;

					// This check runs after the clamp to zero, so it decides when the view would
					// overhang the right or bottom edge.
					x = (x + srcW) > Matrix.Width ? (Matrix.Width - srcW) : x;
					y = (y + srcH) > Matrix.Height ? (Matrix.Height - srcH) : y;

					_location.X = x;
					_location.Y = y;

					return new Rectangle(x, y, srcW, srcH);
			}
		}
		#endregion

		#region method OnMouseDown
		protected override void OnMouseDown(MouseEventArgs args)
		{
			base.OnMouseDown(args);

			if (ScrollStyle != ScrollStyle.NoScroll)
			{
				// Takes focus so that wheel messages reach this control.
				Focus();

				_mX = args.X;
				_mY = args.Y;

				if (ScrollStyle == ScrollStyle.MouseButtons || ScrollStyle == ScrollStyle.MouseWheelAndButtons)
				{
					if (args.Button == MouseButtons.Left)
					{
						// The rubber band starts with zero size at the pressed point in matrix
						// coordinates; red marks it as still too small.
						var point = CoordConverter.ConvertScreenToMatrix(new Point(args.X, args.Y));
						_zoomFrame = new Frame(new Rectangle(point.X, point.Y, 0, 0))
						{
							Locked = true,
							Color = Color.Red,
							Specified = BoundsSpecified.All,
							Brush = new SolidBrush(Color.FromArgb(15, 0, 0, 255))
						};
						Frames.Add(_zoomFrame);
					}
					else if (args.Button == MouseButtons.Right)
					{
						ZoomOut();
					}
				}
			}
		}
		#endregion

		#region method OnMouseWheel
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			if (ScrollStyle != ScrollStyle.NoScroll)
			{
				if (ScrollStyle == ScrollStyle.MouseWheel || ScrollStyle == ScrollStyle.MouseWheelAndButtons)
				{
					if (_zoomFrame != null)
					{
						Frames.Remove(_zoomFrame);
						_zoomFrame = null;
					}

					// A positive delta zooms out and a negative delta zooms in; a zero delta does
					// nothing.
					if (e.Delta > 0)
					{
						MatrixRect = GetScaleRect(ZoomType.Out);
					}
					else if (e.Delta < 0)
					{
						MatrixRect = GetScaleRect(ZoomType.In);
					}
				}
			}
		}
		#endregion

		#region method OnMatrixChanged
		protected override void OnMatrixChanged(MatrixEventArgs args)
		{
			try
			{
				if (args?.Matrix != null)
				{
					var matrixRect = new Rectangle(0, 0, args.Matrix.Width, args.Matrix.Height);
					MatrixRect = GetScaleRect(matrixRect);
				}
			}
			catch
			{
				// ignored
			}

			base.OnMatrixChanged(args);
		}
		#endregion

		#region method OnMouseMove
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (ScrollStyle != ScrollStyle.NoScroll)
			{
				if (e.Button == MouseButtons.Left)
				{
					if ((ScrollStyle == ScrollStyle.MouseButtons || ScrollStyle == ScrollStyle.MouseWheelAndButtons) && _zoomFrame != null)
					{
						int mX = e.X;
						int mY = e.Y;

						// Covers both end points inclusively; a press at (10,10) and a move to
						// (5,20) give (5,10,6,11) in screen pixels.
						Rectangle frameRect = new Rectangle(
							Math.Min(mX, _mX),
							Math.Min(mY, _mY),
							Math.Abs(mX - _mX) + 1,
							Math.Abs(_mY - mY) + 1);

						frameRect = CoordConverter.ConvertScreenToMatrix(frameRect);

						_zoomFrame.SetBounds(
							frameRect.X,
							frameRect.Y,
							frameRect.Width,
							frameRect.Height,
							BoundsSpecified.All);

						if (frameRect.Width < MinimumZoomSize.Width || frameRect.Height < MinimumZoomSize.Height)
						{
							_zoomFrame.Color = Color.Red;
						}
						else
						{
							_zoomFrame.Color = Color.Yellow;
						}
					}
				}
				else if (e.Button == MouseButtons.Middle)
				{
					Point startPt = new Point(_mX, _mY);
					Point endPt = new Point(e.X, e.Y);

					SizeF diff = CoordConverter.ConvertScreenToMatrix(startPt, endPt);

					// Negated, so the content follows the cursor. The reference point moves only
					// on an axis whose matrix delta is nonzero, so small moves add up until they
					// reach a whole matrix pixel.
					int mX = -(int)diff.Width;
					int mY = -(int)diff.Height;

					if (mX != 0)
						_mX = e.X;

					if (mY != 0)
						_mY = e.Y;


					Rectangle scaleRect = MatrixRect;

					// Limits the offset so that the view's left and right edges stay within the
					// matrix; the vertical limits below do the same.
					int iMax = Matrix.Width - scaleRect.Width - scaleRect.Left;
					int iMin = -scaleRect.Left;

					if (mX < iMin)
						mX = iMin;
					else if (mX > iMax)
						mX = iMax;


					iMax = Matrix.Height - scaleRect.Height - scaleRect.Top;
					iMin = -scaleRect.Top;

					if (mY < iMin)
						mY = iMin;
					else if (mY > iMax)
						mY = iMax;


					_location.Offset(mX, mY);


					if (mX != 0 || mY != 0)
						MatrixRect = GetScaleRect(ZoomType.None);
				}
			}
		}
		#endregion

		#region method OnMouseUp
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (ScrollStyle != ScrollStyle.NoScroll)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (ScrollStyle == ScrollStyle.MouseButtons || ScrollStyle == ScrollStyle.MouseWheelAndButtons)
					{
						if (_zoomFrame != null)
						{
							Rectangle rect = _zoomFrame.Rect;
							// Rubber bands below MinimumZoomSize are dropped without zooming;
							// accepted ones are snapped to a level by GetScaleRect.
							if (rect.Width >= MinimumZoomSize.Width && rect.Height >= MinimumZoomSize.Height)
							{
								MatrixRect = GetScaleRect(rect);
								rect.Offset(MatrixRect.X, MatrixRect.Y);
							}

							Frames.Remove(_zoomFrame);
							_zoomFrame = null;
							Invalidate();
						}
					}
				}

				if (e.Button == MouseButtons.Middle)
				{
					Cursor = Cursors.Default;
				}
			}
		}
		#endregion

		#region method OnResize
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Rebuilds the view at the current level and location.
			MatrixRect = GetScaleRect(ZoomType.None);
		}
		#endregion
	}
}
