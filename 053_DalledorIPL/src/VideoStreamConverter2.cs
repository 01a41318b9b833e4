/*
 * Runs an ordered, lock-guarded list of algorithm providers over frames from an input source and
 * republishes the result through an output source. Providers can be added, removed or listed as
 * snapshots at any time. Each input update processes the working matrix through them in list order
 * under the list lock, then sends it on. The same list builds numbered setup panels, each given a
 * preview source tied to all providers and the current input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Linq;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Settings;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;

namespace Dalledor.IPL
{
	/// <summary>
	/// Изменяет матрицу видезазахвата 2-я версия
	/// </summary>
	public sealed class VideoStreamConverter2
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Locked whenever providers are added, removed, listed through AlgProviders, or run on a
        /// frame.
        /// </summary>
        readonly List<IVideoProcessAlgProvider> _videoProcessAlgs = new List<IVideoProcessAlgProvider>();

		IImageProvider _input;
		readonly OutputVideoSource _output;
		/// <summary>
		/// _matrix is attached to the source and sent to the output; _result receives each
		/// provider's output before it is copied back.
		/// </summary>
		IImageMatrix _matrix;
		IImageMatrix _result;

		/// <summary>
		/// Получает или задает источник видеопотока.
		/// </summary>
		/// <exception cref="InvalidOperationException">Входной видеопоток не поддерживает необходимый тип матриц.</exception>
		public IImageProvider Input
		{
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
			get { return _input; }
			set
			{
				// Assigning the same source again is a no-op, which avoids a double subscription.
				if ( value == _input )
					return;

				if ( _input != null )
					DetachFromSource( _input );

				_input = value;

				if ( _input != null )
					AttachToSource( _input );

				_output.OriginalImageProvider = _input;
			}
		}

		/// <summary>
		/// Обработка только черно-белых матриц, только если это значение возможно.
		/// </summary>
		public bool OnlyBWMatrix { get; set; }

		/// <summary>
		/// Получает видеопоток, получаемый функциями конвертации.
		/// </summary>
		public IImageProvider Output
		{
			get { return _output; }
		}


        /// <summary>
        /// Получает список алгоритмов обработки
        /// </summary>
        public IEnumerable<IVideoProcessAlgProvider> AlgProviders {
			get {
                lock ( _videoProcessAlgs ) {
					// Returns a copy so callers can enumerate while providers are being added or
					// removed.
					return _videoProcessAlgs.ToArray();
				}
			}
		}

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="process">Обработка матрицы.</param>
        public VideoStreamConverter2( Func<IImageMatrix, IImageMatrix> process )
            : this( new DummyVideoProcessAlg2( process ) ) {
        }

        /// <summary>
        /// Passes the function to DummyVideoProcessAlg2 and uses that as the only provider.
        /// </summary>
        public VideoStreamConverter2( Func<IImageMatrix, IImageMatrix, bool> process )
            : this( new DummyVideoProcessAlg2( process ) ) {
        }

        /// <summary>
		/// .ctor
		/// </summary>
        /// <param name="algs">Алгоритмы обработки</param>
        public VideoStreamConverter2( params IVideoProcessAlgProvider[] algs ) {
            // Null entries are skipped here, whereas AddVideoProcessALg itself rejects null.
            foreach ( var item in algs ) {
                if ( item != null )
                    AddVideoProcessALg( item );
            }

			// Colour processing is the default; set OnlyBWMatrix before assigning Input to get
			// monochrome.
			OnlyBWMatrix = false;
			_output = new OutputVideoSource();
		}

		/// <summary>
		/// Добавляет алгоритм обработки
		/// </summary>
        /// <param name="alg">Алгоритм для добавления</param>
        /// <exception cref="ArgumentNullException"><paramref name="alg"/> равно <b>null</b>.</exception>
		public void AddVideoProcessALg( IVideoProcessAlgProvider alg ) {
			Verify.Argument.IsNotNull(alg, "alg");
			
			// Duplicates are allowed, and a provider added twice runs twice per frame.
			lock (_videoProcessAlgs)
				_videoProcessAlgs.Add(alg);
		}

		/// <summary>
		/// Удаляет алгоритм обработки
		/// </summary>
        /// <param name="alg">Алгоритм для удаления</param>
        public void RemoveVideoProcessALg( IVideoProcessAlgProvider alg ) {
			// A null provider is ignored; Remove takes out only the first occurrence of a provider
			// added more than once.
			if ( alg != null ) {
				lock ( _videoProcessAlgs )
					_videoProcessAlgs.Remove( alg );
			}
		}


        /// <summary>
        /// Создает настройки алгоритмов обработки
        /// </summary>
        /// <returns>Список настроек</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		public IEnumerable<ISetupControl> CreateSetupControls()
		{
			var controls = new List<ISetupControl>();

            // Numbers count panels, not providers. Example: if the first provider yields two
            // panels and the second yields one, they are titled (1), (2) and (3).
            var index = 1;
			foreach ( var alg in _videoProcessAlgs.ToArray() ) {
				try
				{
                    if ( alg != null ) {

                        // Each panel gets a preview source built from all providers, this provider
                        // and the matrix type implied by OnlyBWMatrix, tied to the current input.
                        var algprovider = new DummyImageProvider2( 
                            AlgProviders, 
                            alg, 
                            OnlyBWMatrix ? MatrixType.Matrix : MatrixType.ColorMatrix )
                        {
							OriginalImageProvider = _input
						};

                        var controls2 = alg.CreateSetupControls( algprovider );

                        if ( controls2 != null ) {
							foreach ( var control in controls2 )
							{
								// Panels must be WinForms controls. Any other type throws at the
								// cast; the catch below logs it, which drops that provider's
								// remaining panels but keeps the ones already added.
								if ( control != null ) {
									((System.Windows.Forms.Control)control).Text = string.Format( "({0}) {1}", index++, ((System.Windows.Forms.Control)control).Text );
									controls.Add( control );
								}
							}
						}
					}
				}
				catch ( Exception ex ) when ( !ex.IsCritical() ) 
				{
					// A failing provider is logged, and the others still get their panels.
					Log.Error( "VideoProcess.CreateSetupControls : " + alg, ex );
				}
			}
			return controls;
		}

        /// <summary>
        /// Обновляет матрицу видеозахвата.
        /// </summary>
        /// <param name="args">Аргументы обработки события</param>
        private void UpdateOutputMatrix(MatrixUpdatedEventArgs args) {
			var current = _matrix;
            
            // Providers run in list order on the same frame, so each sees the previous one's
            // changes. Unlike in VideoStreamConverter, empty frames are not skipped. Holding the
            // lock makes Add and Remove wait until the frame is finished.
            lock ( _videoProcessAlgs )
                foreach ( var item in _videoProcessAlgs )
                    try {
						// True means the provider wrote into _result, which is copied back to the
						// frame. Null entries are skipped, and a provider that throws is logged
						// while the rest continue.
						if (item != null && item.Process( current, _result ) )
							_result.CopyTo( current );
                    }
                    catch ( Exception ex ) when ( !ex.IsCritical() ) {
                        Log.Error( "VideoProcess.UpdateOutputMatrix : " + item, ex );
                    }

			// The frame is sent even if every provider failed, carrying the source's event
			// arguments.
			_output.SendMatrix( current, args );
		}

		#region Методы, обрабатывающие подключение к другому видеопотоку.

        /// <summary>
        /// Подключается к источнику видеозахвата
        /// </summary>
        /// <param name="imageProvider"></param>
		void AttachToSource( IImageProvider imageProvider )
		{
			// The matrix type is chosen before AttachMatrix so the source receives a buffer it
			// supports; only then is the update handler subscribed.
			ChangeMatrixNeedVideoSource( imageProvider );
			imageProvider.AttachMatrix( _matrix );
			imageProvider.MatrixUpdated += InputOnMatrixUpdated;
		}

		void DetachFromSource( IImageProvider imageProvider )
		{
			// Uses the current _matrix, which is the one attached, since it changes only during
			// attach.
			imageProvider.DetachMatrix( _matrix );
			imageProvider.MatrixUpdated -= InputOnMatrixUpdated;
		}

        /// <summary>
        /// Изменяет матрицу видеозахвата
        /// </summary>
        /// <param name="imageProvider"></param>
        /// <exception cref="InvalidOperationException">Входной видеопоток не поддерживает необходимый тип матриц.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		void ChangeMatrixNeedVideoSource( IImageProvider imageProvider ) {
            // Read only at attach time. Example: with OnlyBWMatrix true and a source lacking
            // Matrix support, this throws out of the Input setter.
            if ( OnlyBWMatrix ) {
				if (imageProvider.MatrixSupported(typeof(Matrix)))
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
			} else {
				if (imageProvider.MatrixSupported(typeof(ColorMatrix)))
				{
                    // Buffers of the right type are reused when switching sources.
                    if ( _matrix == null || !(_matrix is ColorMatrix) )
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

		void InputOnMatrixUpdated( object sender, MatrixUpdatedEventArgs args ) {
			try {
				// Exceptions outside the per-provider catch, such as those from sending the
				// output, are logged as warnings so they don't propagate into the source's event.
				UpdateOutputMatrix( args );
			}
			catch ( Exception ex ) when ( !ex.IsCritical() ) {
				Log.Warn( "Process() or Process2() fail.", ex );
			}
		}
		#endregion
	}
}
