/*
 * Defines the preview UI settings and how they persist. ConvenientSetupUIConfiguration binds them
 * to a stored configuration named "UI"/"ConvenientUI" and uses the serializer and defaults
 * declared below. The serializer reads and writes six named values. On load, each value not found
 * falls back to the matching property of Defaults. Two of the settings are fixed at construction,
 * and the other four have public setters.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using System;

namespace Recar2.Algorithms.UI
{
	public sealed class ConvenientSetupUIConfiguration : SerializableConfiguration<ConvenientSetupUIParameters>
	{
		public ConvenientSetupUIConfiguration()
			: base( new ConfigurationName( "UI", "ConvenientUI" ), ConvenientSetupUIParameters.Serializer, ConvenientSetupUIParameters.Defaults )
		{
		}
	}

	public sealed class ConvenientSetupUIParameters
	{
		private sealed class SerializerImpl : IParametersSerializer<ConvenientSetupUIParameters>
		{
			public ConvenientSetupUIParameters Load( IObjectStorageReader reader )
			{
				Verify.Argument.IsNotNull( reader, nameof( reader ) );
				// Keys must match those written in Save exactly. A key that differs between the
				// two methods never finds its stored value and silently falls back to the default.
				// Arguments follow the constructor's parameter order.
				return new ConvenientSetupUIParameters(
					reader.TryReadParameter( "IsAspectRatio", Defaults.IsAspectRatio ),
					reader.TryReadParameter( "BufferFrameCount", Defaults.BufferFrameCount ),
					reader.TryReadParameter( "BufferFrameDutyRatio", Defaults.BufferFrameDutyRatio ),
					reader.TryReadParameter( "IsProcessing", Defaults.IsProcessing ),
					reader.TryReadParameter( "IsSuspendMainProcessing", Defaults.IsSuspendMainProcessing ),
					reader.TryReadParameter( "UseNativeResolution", Defaults.UseNativeResolution ) );
			}

			public void Save( ConvenientSetupUIParameters parameters, IObjectStorageWriter writer )
			{
				Verify.Argument.IsNotNull( parameters, nameof( parameters ) );
				Verify.Argument.IsNotNull( writer, nameof( writer ) );
				writer.WriteParameter( "IsAspectRatio", parameters.IsAspectRatio );
				writer.WriteParameter( "BufferFrameCount", parameters.BufferFrameCount );
				writer.WriteParameter( "BufferFrameDutyRatio", parameters.BufferFrameDutyRatio );
				writer.WriteParameter( "IsProcessing", parameters.IsProcessing );
				writer.WriteParameter( "IsSuspendMainProcessing", parameters.IsSuspendMainProcessing );
				writer.WriteParameter( "UseNativeResolution", parameters.UseNativeResolution );
			}
		}

		[NotNull]
		public static IParametersSerializer<ConvenientSetupUIParameters> Serializer
		{
			get;
		} = new SerializerImpl();

		[NotNull]
		public static ConvenientSetupUIParameters Defaults
		{
			get;
		} = new ConvenientSetupUIParameters( true, Environment.Is64BitProcess ? 50 : 10, 1, true, false, false );

		/// <summary>
		/// No range checks are made, so a loaded or passed value such as a zero or negative frame
		/// count is stored as given.
		/// </summary>
		public ConvenientSetupUIParameters( bool isAspectRatio, int bufferFrameCount, int bufferFrameDutyRatio, bool isProcessing, bool isSuspendMainProcessing, bool useNativeResolution )
		{
			IsAspectRatio = isAspectRatio;
			BufferFrameCount = bufferFrameCount;
			BufferFrameDutyRatio = bufferFrameDutyRatio;
			IsProcessing = isProcessing;
			IsSuspendMainProcessing = isSuspendMainProcessing;
			UseNativeResolution = useNativeResolution;
		}

		public bool IsAspectRatio
		{
			get;
		}

		public bool UseNativeResolution
		{
			get;
		}

		public int BufferFrameCount
		{
			get;
			set;
		}

		public int BufferFrameDutyRatio
		{
			get;
			set;
		}

		public bool IsProcessing
		{
			get;
			set;
		}

		public bool IsSuspendMainProcessing
		{
			get;
			set;
		}
	}
}
