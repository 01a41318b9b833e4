/*
 * Edits a directory image source's folder, extensions, repeat flag, frame delay and frame repeat
 * count through an IParametersSource. The host calls InternalUpdateControl to copy the source's
 * current parameters into the controls, InternalApply to write a fresh snapshot back, and
 * InternalSetDefaults to show the source's defaults. Each user edit calls Modify. The deprecated
 * DirectoryVideoSource is handled by a nested adapter. The adapter pushes applied parameters into
 * the video source and restarts the source if it was running.
 */
using System;
using Dalledor.Diagnostics.Logs;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video
{
	public partial class DirectoryVideoSourceSetupControl : Setup.CommonSetupControl
	{
		private static readonly LocalizationScope LocalizationScope = new("Dalledor.Video.DirectoryVideoSourceSetupControl");
		private static readonly ILog Log = LogManager.GetLog(typeof(DirectoryVideoSourceSetupControl));

		
		/// <summary>
		/// Wraps the deprecated source in the adapter, so both constructors share the
		/// parameters-source path.
		/// </summary>
		[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
		public DirectoryVideoSourceSetupControl(DirectoryVideoSource source) : this(new DirectoryVideoSourceAsParametersSource(source))
		{
		}
		
		public DirectoryVideoSourceSetupControl(IParametersSource<DirectoryImageSourceParameters> parametersSource)
		{
			// Checked before InitializeComponent, so a null argument fails before any child
			// control is created.
			Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
			
			InitializeComponent();

			ParametersSource = parametersSource;

			// The designer already wires _btnPath_Click to this button; this second handler opens
			// the folder picker.
			_btnPath.Click += OnPickDirectoryClick;

			Text = "%Title%";
			this.Localize(LocalizationScope);
		}

		
		[NotNull]
		private IParametersSource<DirectoryImageSourceParameters> ParametersSource
		{
			get;
		}
		
		
		public override bool SupportsSetDefaults => true;
		
		
		private void Display(DirectoryImageSourceParameters parameters)
		{
			_txtPath.Text = parameters.Directory;
			_txtExtension.Text = parameters.Extensions;
			_chkRepeat.Checked = parameters.Repeat;
			// Both spinners accept only 1 to 100000, so a FrameDelay or FrameRepeat outside that
			// range makes the Value setter throw ArgumentOutOfRangeException.
			_numDelay.Value = parameters.FrameDelay;
			_numFrameRepeat.Value = parameters.FrameRepeat;
		}
		
		private DirectoryImageSourceParameters GetSnapshot()
		{
			// A new instance is built on each call, so the adapter's reference check in its
			// Parameters setter treats every apply as a change.
			return new DirectoryImageSourceParameters(
				_txtPath.Text,
				_txtExtension.Text,
				_chkRepeat.Checked,
				Convert.ToInt32(_numDelay.Value),
				Convert.ToInt32(_numFrameRepeat.Value));
		}
		
		protected override void InternalUpdateControl()
		{
			Display(ParametersSource.Parameters);
		}
		
		protected override bool InternalApply()
		{
			ParametersSource.Parameters = GetSnapshot();
			
			return true;
		}

		protected override void InternalSetDefaults()
		{
			// Only the controls are filled here; ParametersSource is not written by this method.
			Display(ParametersSource.Defaults);
			
			base.InternalSetDefaults();
		}
		
		private void OnPickDirectoryClick(object sender, EventArgs e)
		{
			try
			{
				// The dialog opens at the current path. The path box is read-only, so this dialog
				// is how the user changes it.
				using var dialog = new FolderBrowserDialog
				{
					SelectedPath = _txtPath.Text
				};
				
				if( dialog.ShowDialog() == DialogResult.OK )
				{
					_txtPath.Text = dialog.SelectedPath;
					Modify();
				}
				
			}
			catch( Exception ex )
			{
				// Exceptions from the dialog are logged and not rethrown, so they do not escape
				// the click handler.
				Log.Error( "DirectoryVideoSourceSetupControl.OnBtnPathClick", ex );
			}
		}

		private void _txtExtension_TextChanged(object sender, EventArgs e)
		{
			Modify();
		}

		private void _btnPath_Click(object sender, EventArgs e)
		{
			Modify();
		}

		private void _chkRepeat_CheckedChanged(object sender, EventArgs e)
		{
			Modify();
		}

		/// <summary>
		/// The designer wires this to both _numDelay and _numFrameRepeat.
		/// </summary>
		private void _numDelay_ValueChanged(object sender, EventArgs e)
		{
			Modify();
		}

		/// <summary>
		/// Also wired to _numFrameRepeat. A key press marks the control modified even before the
		/// spinner commits typed text to Value.
		/// </summary>
		private void _numDelay_KeyDown(object sender, KeyEventArgs e)
		{
			Modify();
		}
		
		[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
		private sealed class DirectoryVideoSourceAsParametersSource : IParametersSource<DirectoryImageSourceParameters>
		{
			/// <summary>
			/// Holds the last pulled or assigned parameters. Changes made directly on VideoSource
			/// afterwards are not reflected here.
			/// </summary>
			private DirectoryImageSourceParameters _parameters;
			
			public event EventHandler ParametersChanged;
			
			private void OnParametersChanged(EventArgs e)
			{
				ParametersChanged?.Invoke(this, e);
			}
			
			public DirectoryVideoSourceAsParametersSource(DirectoryVideoSource videoSource)
			{
				Verify.Argument.IsNotNull(videoSource, nameof(videoSource));
				VideoSource = videoSource;
				
				_parameters = Pull();
			}
			
			private DirectoryImageSourceParameters Pull()
			{
				return new DirectoryImageSourceParameters(
					VideoSource.Directory,
					VideoSource.Extensions,
					VideoSource.Repeat,
					VideoSource.FrameDelay,
					VideoSource.FrameRepeat);
			}

			private void Push(DirectoryImageSourceParameters parameters)
			{
				// The state is captured before Stop, so the restart decision reflects the source
				// as it was before the update. Restart happens only after all five values are set.
				bool needRestart = VideoSource.State == VideoSourceState.Running;
				VideoSource.Stop();
				
				VideoSource.Directory = parameters.Directory;
				VideoSource.Extensions = parameters.Extensions;
				VideoSource.Repeat = parameters.Repeat;
				VideoSource.FrameDelay = parameters.FrameDelay;
				VideoSource.FrameRepeat = parameters.FrameRepeat;

				if( needRestart )
				{
					VideoSource.Start();
				}
			}

			[NotNull]
			private DirectoryVideoSource VideoSource
			{
				get;
			}
            
			[NotNull]
			public DirectoryImageSourceParameters Parameters
			{
				get
				{
					return _parameters;
				}
				set
				{
					Verify.Argument.IsNotNull(value, nameof(value));

					// This is a reference comparison. Assigning the same instance again does
					// nothing, while an equal but distinct instance is still pushed.
					if(!ReferenceEquals(_parameters, value))
					{
						_parameters = value;

						// Raised before Push, so handlers run while VideoSource still holds the
						// old values.
						OnParametersChanged(EventArgs.Empty);
						
						Push(value);
					}
				}
			}
			
			[NotNull]
			public DirectoryImageSourceParameters Defaults
			{
				get
				{
					return DirectoryImageSourceParameters.Defaults;
				}
			}
		}
	}
}
