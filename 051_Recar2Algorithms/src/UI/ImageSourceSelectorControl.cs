/*
 * A WinForms control that shows one clickable tab per preview image source factory and reports
 * which factory is chosen. The control hosts a root widget through ControlWidgetAdapter. That
 * widget builds one tab widget per factory, lays the tabs out left to right, and keeps at most one
 * selected. A left click on a tab selects it. The widget then raises SelectedTabChanged, and the
 * control re-raises it as SelectedImageSourceFactoryChanged. Each tab paints itself: a rounded
 * highlight when selected or hovered, then a centered icon and a caption along the bottom.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Widgets;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security;
using System.Windows.Forms;

namespace Recar2.Algorithms.UI
{
	[DefaultEvent( "SelectedImageSourceFactoryChanged" )]
	[DefaultProperty( "SelectedImageSourceFactory" )]
	internal class ImageSourceSelectorControl : Control
	{
		#region events

		/// <summary>
		/// Key object under which handlers are stored in the control's Events list.
		/// </summary>
		private static readonly object SelectedImageSourceFactoryChangedEvent = new object();

		public event EventHandler SelectedImageSourceFactoryChanged
		{
			add { Events.AddHandler( SelectedImageSourceFactoryChangedEvent, value ); }
			remove { Events.RemoveHandler( SelectedImageSourceFactoryChangedEvent, value ); }
		}

		protected virtual void OnSelectedImageSourceFactoryChanged( EventArgs e )
		{
			( (EventHandler)Events[ SelectedImageSourceFactoryChangedEvent ] )?.Invoke( this, e );
		}

		#endregion

		#region child types

		private class ImageSourceTabWidget : Widget
		{
			private bool _isSelected;

			public ImageSourceTabWidget( IPreviewImageSourceFactory imageSourceFactory )
				: base( WidgetFlags.NoFlags )
			{
				Verify.Argument.IsNotNull( imageSourceFactory, nameof( imageSourceFactory ) );
				Cursor = Cursors.Hand;
				ImageSourceFactory = imageSourceFactory;
			}

			public IPreviewImageSourceFactory ImageSourceFactory
			{
				get;
			}

			public string Text
			{
				get { return ImageSourceFactory.DisplayName; }
			}

			public Image Icon
			{
				get { return ImageSourceFactory.Icon; }
			}

			public bool IsSelected
			{
				get { return _isSelected; }
				set
				{
					if ( _isSelected != value )
					{
						_isSelected = value;
						Invalidate();
					}
				}
			}

			/// <summary>
			/// A selected tab paints the same whether hovered or not, so only unselected tabs need
			/// a repaint when the pointer enters or leaves.
			/// </summary>
			protected override void OnIsMouseOverChanged( EventArgs e )
			{
				if ( !IsSelected )
				{
					Invalidate();
				}
				base.OnIsMouseOverChanged( e );
			}

			private static void FillAndDrawPath( Graphics graphics, GraphicsPath path, Color fillColor, Color drawColor )
			{
				// The smoothing mode is saved and restored, so the shared Graphics leaves this
				// helper in the state it arrived in.
				var smoothingMode = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				using ( var brush = new SolidBrush( fillColor ) )
				{
					graphics.FillPath( brush, path );
				}
				using ( var pen = new Pen( drawColor ) )
				{
					graphics.DrawPath( pen, path );
				}
				graphics.SmoothingMode = smoothingMode;
			}

			private static GraphicsPath GetBorderGraphicsPath( Rectangle bounds )
			{
				// The corner arcs are 4x4 at default DPI and grow with scaling, for example 6x6 at
				// 150%. Right - 1 and Bottom - 1 keep the outline on the last pixel inside bounds.
				var roundCornerSize = DpiConverter.DefaultToCurrent.Rescale( new SizeF( 4, 4 ) );
				var path = new GraphicsPath();
				path.AddArc( new RectangleF( bounds.X, bounds.Y, roundCornerSize.Width, roundCornerSize.Height ), 180, 90 );
				path.AddArc( new RectangleF( bounds.Right - 1 - roundCornerSize.Width, bounds.Y, roundCornerSize.Width, roundCornerSize.Width ), -90, 90 );
				path.AddArc( new RectangleF( bounds.Right - 1 - roundCornerSize.Width, bounds.Bottom - 1 - roundCornerSize.Height, roundCornerSize.Width, roundCornerSize.Height ), 0, 90 );
				path.AddArc( new RectangleF( bounds.X, bounds.Bottom - 1 - roundCornerSize.Height, roundCornerSize.Width, roundCornerSize.Height ), 90, 90 );
				path.CloseFigure();
				return path;
			}

			private void Paint( Graphics graphics, Rectangle bounds )
			{
				if ( IsSelected )
				{
					using ( var path = GetBorderGraphicsPath( bounds ) )
					{
						// The selected state uses a stronger fill and a darker border than the
						// hover state below. A tab in neither state gets no background.
						FillAndDrawPath( graphics, path, Color.FromArgb( 255, 228, 138 ), Color.FromArgb( 194, 132, 53 ) );
					}
				}
				else if ( IsMouseOver )
				{
					using ( var path = GetBorderGraphicsPath( bounds ) )
					{
						FillAndDrawPath( graphics, path, Color.FromArgb( 253, 233, 157 ), Color.FromArgb( 241, 202, 88 ) );
					}
				}

				var icon = Icon;
				if ( icon != null )
				{
					var iconWidth = DpiConverter.DefaultToCurrent.RescaleX( icon.Width );
					var iconHeight = DpiConverter.DefaultToCurrent.RescaleY( icon.Height );
					// The icon is centered horizontally and sits 8 units below the top. For
					// example, with a tab 106 wide and a 32-wide icon at default DPI, iconLeft =
					// bounds.X + 37.
					var iconLeft = bounds.X + ( Width - iconWidth ) / 2;
					var iconTop = bounds.Y + DpiConverter.DefaultToCurrent.RescaleY( 8 );
					graphics.DrawImage( icon, new Rectangle( iconLeft, iconTop, iconWidth, iconHeight ) );
				}

				if ( !string.IsNullOrWhiteSpace( Text ) )
				{
					// The caption occupies a 24-unit strip at the bottom. For example, a tab 80
					// high gets its text band from Y + 56 to Y + 80.
					var textHeight = DpiConverter.DefaultToCurrent.RescaleY( 24 );
					var textBounds = bounds;
					var textOffset = bounds.Height - textHeight;
					textBounds.Y += textOffset;
					textBounds.Height = textHeight;
					TextRenderer.DrawText( graphics, Text, SystemFonts.MessageBoxFont, textBounds, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter );
				}
			}

			protected override void OnRender( Graphics graphics, Point location, Rectangle clipRectangle )
			{
				var bounds = new Rectangle( location, Bounds.Size );
				Paint( graphics, bounds );
			}
		}

		private class ImageSourceSelectorWidget : Widget
		{
			#region events

			private static readonly object SelectedTabChangedEvent = new object();

			public event EventHandler SelectedTabChanged
			{
				add { Events.AddHandler( SelectedTabChangedEvent, value ); }
				remove { Events.RemoveHandler( SelectedTabChangedEvent, value ); }
			}

			protected virtual void OnSelectedTabChanged( EventArgs e )
			{
				Events.Raise( this, SelectedTabChangedEvent, e );
			}

			#endregion

			private ImageSourceTabWidget _selectedTab;
			private IReadOnlyList<IPreviewImageSourceFactory> _imageSourceFactories;

			public ImageSourceSelectorWidget()
				: base( WidgetFlags.NoFlags )
			{
			}

			public IReadOnlyList<IPreviewImageSourceFactory> ImageSourceFactories
			{
				get { return _imageSourceFactories; }
				set
				{
					if ( _imageSourceFactories != value )
					{
						_imageSourceFactories = value;
						// Clearing the selection first means that replacing the list can raise
						// SelectedTabChanged twice: once with null, then again when the first new
						// tab is selected.
						SelectedTab = null;
						Children.Clear();
						if ( _imageSourceFactories != null )
						{
							// Tabs are 106 units wide at default DPI, scaled with the vertical
							// factor, and placed side by side. At default DPI the third tab starts
							// at x = 212. Each tab takes the widget's current height.
							var tabWidth = DpiConverter.DefaultToCurrent.RescaleY( 106 );
							var offsetX = 0;
							foreach ( var imageSourceFactory in _imageSourceFactories )
							{
								var imageSourceTab = new ImageSourceTabWidget( imageSourceFactory )
								{
									Bounds = new Rectangle( offsetX, 0, tabWidth, Height ),
									Layout = new WidgetLayout { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right }
								};
								// The first factory is selected automatically. An empty or null
								// list leaves no selection.
								if ( SelectedTab == null ) SelectedTab = imageSourceTab;
								Children.Add( imageSourceTab );
								offsetX += tabWidth;
								imageSourceTab.MouseDown += OnTabMouseDown;
							}
						}
					}
				}
			}

			private void OnTabMouseDown( object sender, WidgetMouseEventArgs e )
			{
				// Only a left press selects a tab. Other buttons are ignored.
				if ( e.Buttons == MouseButtons.Left )
				{
					var tab = (ImageSourceTabWidget)sender;
					SelectedTab = tab;
				}
			}

			public ImageSourceTabWidget SelectedTab
			{
				get { return _selectedTab; }
				set
				{
					if ( _selectedTab != value )
					{
						// The old tab is cleared before the new one is marked, so at most one tab
						// reports IsSelected. Assigning null clears the selection and still raises
						// the event.
						if ( _selectedTab != null ) _selectedTab.IsSelected = false;
						_selectedTab = value;
						if ( _selectedTab != null ) _selectedTab.IsSelected = true;
						OnSelectedTabChanged( EventArgs.Empty );
					}
				}
			}

			protected override void OnRender( Graphics graphics, Point location, Rectangle clipRectangle )
			{
				// Fills only the clip rectangle with the window color, giving the strip its
				// background.
				graphics.FillRectangle( SystemBrushes.Window, clipRectangle );
			}
		}

		#endregion

		private readonly ControlWidgetAdapter _adapter;
		private readonly ImageSourceSelectorWidget _widget;

		public ImageSourceSelectorControl()
		{
			// With UserPaint, Opaque and AllPaintingInWmPaint set, and OnPaintBackground empty,
			// all drawing comes from the widget tree. Double buffering keeps repaints from
			// flickering. Clearing Selectable means the control does not take focus on click.
			const ControlStyles setStyles = ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint;
			const ControlStyles clearStyles = ControlStyles.Selectable | ControlStyles.ContainerControl;
			SetStyle( setStyles, true );
			SetStyle( clearStyles, false );

			_adapter = new ControlWidgetAdapter( this, false )
			{
				RootWidget = _widget = new ImageSourceSelectorWidget { Layout = new WidgetLayout { Dock = DockStyle.Fill } }
			};

			// This hooks the widget's event into the control's public event, so both mouse
			// selection and the SelectedImageSourceFactory setter notify subscribers.
			_widget.SelectedTabChanged += OnSelectedTabChanged;
		}

		private void OnSelectedTabChanged( object sender, EventArgs e )
		{
			OnSelectedImageSourceFactoryChanged( e );
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IReadOnlyList<IPreviewImageSourceFactory> ImageSourceFactories
		{
			get { return _widget.ImageSourceFactories; }
			set { _widget.ImageSourceFactories = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IPreviewImageSourceFactory SelectedImageSourceFactory
		{
			get { return _widget.SelectedTab?.ImageSourceFactory; }
			set
			{
				if ( value == null )
				{
					_widget.SelectedTab = null;
				}
				else
				{
					// Tabs are matched by factory reference. A factory not in the list gives null,
					// which clears the selection instead of throwing.
					_widget.SelectedTab = _widget.Children.OfType<ImageSourceTabWidget>().FirstOrDefault( t => t.ImageSourceFactory == value );
				}
			}
		}

		/// <summary>
		/// Left empty on purpose of the Opaque style: the root widget paints the whole area, so
		/// erasing the background first would only cause flicker.
		/// </summary>
		protected override void OnPaintBackground( PaintEventArgs pevent )
		{
		}
	}
}
