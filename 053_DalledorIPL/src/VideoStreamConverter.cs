/*
 * Chains a list of matrix conversion functions between an input image source and an output source.
 * Assigning Input picks a matrix type the source supports, attaches the working matrix to it and
 * subscribes to its updates. Each update runs the converters over that matrix in order and
 * forwards the result through the output source. Reassigning Input detaches the previous source
 * first, and the output records which source it came from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Dalledor.IPL {

    /// <summary>
    /// Изменяет матрицу видезазахвата. 
    /// </summary>
    public sealed class VideoStreamConverter {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Set only through Input, so attach and detach stay paired.
        /// </summary>
        IImageProvider _input;
        readonly OutputVideoSource _output;
        readonly IEnumerable<Func<IImageMatrix, IImageMatrix, bool>> _converters;
        /// <summary>
        /// _matrix is the buffer attached to the source and sent on; _result is scratch space the
        /// converters write into. The two are always created together with the same type.
        /// </summary>
        IImageMatrix _matrix;
        IImageMatrix _result;
         
        /// <summary>
        /// Получает или задает источник видеопотока.
        /// </summary>
        /// <exception cref="InvalidOperationException">Входной видеопоток не поддерживает необходимый тип матриц.</exception>
        public IImageProvider Input {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
			get { return _input; }
			set {
				// Assigning the same source again does nothing, so it is never attached twice.
				if (value == _input)
					return;

				if (_input!=null)
					DetachFromSource(_input);

				_input = value;

				if ( _input != null )
					AttachToSource(_input);

				_output.OriginalImageProvider = _input;
			}
		}

		/// <summary>
		/// Получает видеопоток, получаемый функциями конвертации.
		/// </summary>
		public IImageProvider Output {
			get { return _output; }
		}

        /// <summary>
        /// Получает список преобразований матриц
        /// </summary>
        public IEnumerable<Func<IImageMatrix, IImageMatrix, bool>> MatrixConverters {
            get { return _converters; }
        }

        /// <summary>
		/// Обработка только черно-белых матриц, только если это значение возможно.
		/// </summary>
        public bool OnlyBWMatrix { get; set; }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="converters">Список преобразований матриц</param>
        public VideoStreamConverter( params Func<IImageMatrix, IImageMatrix, bool>[] converters )
            : this( converters.AsEnumerable() ) {
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="converters">Список преобразований матриц</param>
        public VideoStreamConverter( IEnumerable<Func<IImageMatrix, IImageMatrix, bool>> converters ) {
            Verify.Argument.IsNotNull( converters, "converters" );

            // The sequence is kept as given, not copied, and it also serves as the lock object
            // while converting.
            _converters = converters;
            _output = new OutputVideoSource();
        }

		private void UpdateOutputMatrix( MatrixUpdatedEventArgs args ) {
			var current = _matrix;

			// An empty frame skips all converters but is still sent on.
			if ( !current.IsEmpty ) {
				lock ( _converters )
					foreach ( var process in _converters )
						try {
							// A converter that returns true has written into _result, which is
							// copied back so the next converter sees the change; false leaves the
							// frame as it was. Null entries are skipped, and a converter that
							// throws is logged without stopping the rest.
							if ( process != null && process( current, _result ) )
								_result.CopyTo( current );
						}
						catch ( Exception ex ) when ( !ex.IsCritical() ) {
							Log.Error( string.Format( "Call {0} fail.",  process ), ex );
						}
			}

			_output.SendMatrix( current, args );
		}
		    
		void DetachFromSource( IImageProvider imageProvider ) {
			// Detaches the same _matrix that was attached, since the matrix is only replaced in
			// AttachToSource.
			imageProvider.DetachMatrix( _matrix );
			imageProvider.MatrixUpdated -= InputOnMatrixUpdated;
		}

		void AttachToSource( IImageProvider imageProvider ) {
			// The matrix type must be settled before AttachMatrix so the source receives a buffer
			// it supports; the handler is subscribed last.
			ChangeMatrixNeedVideoSource( imageProvider );
			imageProvider.AttachMatrix( _matrix );
			imageProvider.MatrixUpdated += InputOnMatrixUpdated;
		}

		void InputOnMatrixUpdated( object sender, MatrixUpdatedEventArgs args ) {
			UpdateOutputMatrix( args );
		}

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		void ChangeMatrixNeedVideoSource( IImageProvider imageProvider ) {

			// OnlyBWMatrix is read only here, so a change to it takes effect at the next Input
			// assignment. Example: with it false and a source that supports Matrix but not
			// ColorMatrix, a Matrix pair is created; a source that supports neither throws.
			if ( OnlyBWMatrix ) {
				if (imageProvider.MatrixSupported(typeof(Matrix)))
				{
					// An existing pair of the right type is kept when switching sources.
					if (_matrix == null || !(_matrix is Matrix))
					{
						_matrix = new Matrix();
						_result = new Matrix();
					}
				}
				else
				{
					throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
				}
			} else {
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
					if (_matrix == null || !(_matrix is Matrix))
					{
						_matrix = new Matrix();
						_result = new Matrix();
					}
				}
				else
				{
					throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
				}
			}
		}
	}
}
