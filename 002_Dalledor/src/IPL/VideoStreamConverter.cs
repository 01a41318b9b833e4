/*
 * Runs each frame from an attached image provider through a chain of matrix converters and
 * forwards the result to an output source. Setting Input detaches the old provider, picks a matrix
 * type the new one supports, attaches that matrix and subscribes to MatrixUpdated. Each update
 * then runs the converters in order over that matrix.
 */
namespace Dalledor.IPL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Diagnostics.Logs;
	using Imaging;
	using Video;

	public sealed class VideoStreamConverter
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();
		private IImageProvider _input;
		private readonly OutputVideoSource _output;
		private readonly IEnumerable<Func<IImageMatrix, IImageMatrix, bool>> _converters;
		private IImageMatrix _matrix;
		private IImageMatrix _result;

		public IImageProvider Input
		{
			get
			{
				return _input;
			}
			set
			{
				if (value == _input)
					return;

				if (_input != null)
					DetachFromSource(_input);

				_input = value;

				if (_input != null)
					AttachToSource(_input);

				_output.OriginalImageProvider = _input;
			}
		}
		public IImageProvider Output
		{
			get { return _output; }
		}
		public IEnumerable<Func<IImageMatrix, IImageMatrix, bool>> MatrixConverters
		{
			get { return _converters; }
		}
		/// <summary>
		/// Read only while a provider is being attached, so a change takes effect at the next Input
		/// change.
		/// </summary>
		public bool OnlyBWMatrix
		{
			get; set;
		}

		public VideoStreamConverter(params Func<IImageMatrix, IImageMatrix, bool>[] converters)
			: this(converters.AsEnumerable())
		{
		}

		public VideoStreamConverter(IEnumerable<Func<IImageMatrix, IImageMatrix, bool>> converters)
		{
			Verify.Argument.IsNotNull(converters, "converters");
			_converters = converters;
			_output = new OutputVideoSource();
		}

		/// <summary>
		/// Converters run in order under a lock that also covers the shared _result buffer. A true
		/// return copies _result back into the working matrix, so the next converter starts from
		/// it; a null entry, a false return or a caught exception adds no copy. The matrix is sent
		/// on even when it is empty.
		/// </summary>
		private void UpdateOutputMatrix(MatrixUpdatedEventArgs args)
		{
			var matrix = _matrix;
			if (!matrix.IsEmpty)
			{
				// convert the matrix to frame and send to output
				lock (_converters)
				{
					foreach (var converter in _converters)
					{
						try
						{
							if (!ReferenceEquals(converter, null) &&
								converter(matrix, _result))
								_result.CopyTo(matrix);
						}
						catch (Exception e) when (!e.IsCritical())
						{
							Log.Error(string.Format("Call {0} fail.", converter), e);
						}
					}
				}
			}
			_output.SendMatrix(matrix, args);
		}
		private void DetachFromSource(IImageProvider imageProvider)
		{
			imageProvider.DetachMatrix(_matrix);
			imageProvider.MatrixUpdated -= InputOnMatrixUpdated;
		}
		private void AttachToSource(IImageProvider imageProvider)
		{
			// Must come before AttachMatrix, because it may replace _matrix and _result.
			ChangeMatrixNeedVideoSource(imageProvider);
			imageProvider.AttachMatrix(_matrix);
			imageProvider.MatrixUpdated += InputOnMatrixUpdated;
		}
		private void InputOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
		{
			UpdateOutputMatrix(args);
		}
		/// <summary>
		/// With OnlyBWMatrix set, Matrix is required; otherwise ColorMatrix is preferred and Matrix
		/// is the fallback. A pair of the chosen type is kept, so providers of the same kind reuse
		/// the buffers. A provider supporting neither type throws.
		/// </summary>
		private void ChangeMatrixNeedVideoSource(IImageProvider imageProvider)
		{
			// try to select the suitable type of video source
			if (OnlyBWMatrix)
			{
				if (imageProvider.MatrixSupported(typeof(Matrix)))
				{
					if (!(_matrix is Matrix))
					{
						_matrix = new Matrix();
						_result = new Matrix();
					}
				}
				else
					throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
			}
			else
			{
				if (imageProvider.MatrixSupported(typeof(ColorMatrix)))
				{
					if (!(_matrix is ColorMatrix))
					{
						_matrix = new ColorMatrix();
						_result = new ColorMatrix();
					}
				}
				else if (imageProvider.MatrixSupported(typeof(Matrix)))
				{
					if (!(_matrix is Matrix))
					{
						_matrix = new Matrix();
						_result = new Matrix();
					}
				}
				else
					throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
			}
		}
	}
}
