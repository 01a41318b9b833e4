/*
 * Collects what a setup UI needs before it opens: parameter sources, preview image source
 * factories, external processing, an image serializer, video resolution info, an advanced-mode
 * flag and a render type. Most setters throw once Freeze has run. Configuration,
 * RecogConfiguration and UIConfiguration have no freeze guard: they reject null and raise
 * ConfigurationChanged only when the reference actually changes. Freeze fills in a GDI+ based
 * serializer if none was set and then locks the context, so all freezable settings must be
 * assigned before it.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Widgets;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Recar2.Algorithms.UI
{
	public class ConvenientAlgorithmSetupContext
	{
		private IParametersSource<ConvenientAlgorithmParameters> _configuration;
		private IParametersProvider<RecogStencilAlgParameters> _recogConfiguration;
		private ConvenientSetupUIConfiguration _uiConfiguration;
		private IReadOnlyList<IPreviewImageSourceFactory> _imageSourceFactories;
		private IExternalProcessing _externalProcessing;
		private IImageMatrixSerializer _imageMatrixLoader;
		private IVideoResolutionInfo _videoResolutionInfo;
		private bool _isAdvanced;
		private WidgetRenderContextType _renderContextType;

		public event EventHandler ConfigurationChanged;

		private void OnConfigurationChanged( EventArgs e )
		{
			// Raised synchronously on the thread that ran the setter, after the new value is
			// already stored.
			ConfigurationChanged?.Invoke( this, e );
		}

		public string Requester
		{
			get;
		}

		public IReadOnlyList<IPreviewImageSourceFactory> ImageSourceFactories
		{
			get { return _imageSourceFactories; }
			set
			{
				// Verify.State throws once Freeze has set IsFrozen; every freezable setter below
				// uses this same guard.
				Verify.State.IsFalse( IsFrozen, "Context is frozen, cannot modify." );
				_imageSourceFactories = value;
			}
		}

		/// <summary>
		/// This auto-property has no freeze guard, so it can still be replaced after Freeze.
		/// </summary>
		public PPAPhasesFactory PhasesFactory
		{
			get;
			set;
		}

		public IExternalProcessing ExternalProcessing
		{
			get { return _externalProcessing; }
			set
			{
				Verify.State.IsFalse( IsFrozen, "Context is frozen, cannot modify." );
				_externalProcessing = value;
			}
		}

		public IImageMatrixSerializer ImageMatrixSerializer
		{
			get { return _imageMatrixLoader; }
			set
			{
				Verify.State.IsFalse( IsFrozen, "Context is frozen, cannot modify." );
				_imageMatrixLoader = value;
			}
		}

		public IVideoResolutionInfo VideoResolutionInfo
		{
			get { return _videoResolutionInfo; }
			set
			{
				Verify.State.IsFalse( IsFrozen, "Context is frozen, cannot modify." );
				_videoResolutionInfo = value;
			}
		}

		public bool IsAdvanced
		{
			get { return _isAdvanced; }
			set
			{
				Verify.State.IsFalse( IsFrozen, "Context is frozen, cannot modify." );
				_isAdvanced = value;
			}
		}

		public IParametersSource<ConvenientAlgorithmParameters> Configuration
		{
			get { return _configuration; }
			set
			{
				Verify.Argument.IsNotNull( value, nameof( value ) );
				// Both sides are interface references, so this compares identity: assigning the
				// same instance again raises no event, while a different instance always does,
				// even with equal contents.
				if ( _configuration != value )
				{
					_configuration = value;
					OnConfigurationChanged( EventArgs.Empty );
				}
			}
		}

		public IParametersProvider<RecogStencilAlgParameters> RecogConfiguration
		{
			get { return _recogConfiguration; }
			set
			{
				Verify.Argument.IsNotNull( value, nameof( value ) );
				if ( _recogConfiguration != value )
				{
					_recogConfiguration = value;
					OnConfigurationChanged( EventArgs.Empty );
				}
			}
		}

		public ConvenientSetupUIConfiguration UIConfiguration
		{
			get { return _uiConfiguration; }
			set
			{
				Verify.Argument.IsNotNull( value, nameof( value ) );
				if ( _uiConfiguration != value )
				{
					_uiConfiguration = value;
					OnConfigurationChanged( EventArgs.Empty );
				}
			}
		}

		public WidgetRenderContextType RenderContextType
		{
			get { return _renderContextType; }
			set
			{
				Verify.State.IsFalse( IsFrozen, "Context is frozen, cannot modify." );
				_renderContextType = value;
			}
		}

		/// <summary>
		/// Only Freeze sets this, and nothing resets it, so a frozen context stays frozen.
		/// </summary>
		public bool IsFrozen
		{
			get; private set;
		}

		public ConvenientAlgorithmSetupContext( string requester )
		{
			Verify.Argument.IsNotNull( requester, nameof( requester ) );
			Requester = requester;
			// Goes through the guarded setter, which passes because a new context is never frozen
			// yet.
			RenderContextType = WidgetRenderContextType.OpenGL;
		}

		private static IImageMatrixSerializer CreateDefaultImageMatrixSerializer()
		{
			return new GdiPlusImageMatrixSerializer();
		}

		internal void Freeze()
		{
			if ( !IsFrozen )
			{
				// This must run before IsFrozen becomes true, because the setter throws on a
				// frozen context. A serializer the caller already assigned is kept.
				if ( ImageMatrixSerializer == null ) ImageMatrixSerializer = CreateDefaultImageMatrixSerializer();
				IsFrozen = true;
			}
		}
	}
}
