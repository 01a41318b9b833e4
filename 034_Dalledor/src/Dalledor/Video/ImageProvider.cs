using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Базовый класс провайдера изображений.
    /// Представляет собой устройство, распространяющее данные для видеогенерации.
    /// Пример - видео-девайс, устройство-источник и т.д.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public abstract class ImageProvider : IImageProvider
    {
        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;

        public event EventHandler PreferredMatrixTypeChanged;

        public abstract IEnumerable<Type> SupportedMatrixTypes { get; }

        /// <summary>
        /// Holds all video distribution lists. 
        /// Must be protected using SyncMatrices.
        /// </summary>
        private readonly Dictionary<Type, List<IImageMatrix>> _attachedMatrices = new Dictionary<Type, List<IImageMatrix>>();

        /// <summary>
        /// Synchronization object for all matrix stuff.
        /// </summary>
        protected object SyncMatrices { get; } = new object();

        protected ImageProvider()
        {
        }

        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public virtual Type PreferredMatrixType
        {
            // Null when no types are supported, and CreatePreferredMatrix then fails.
            get { return SupportedMatrixTypes.FirstOrDefault(); }
        }


        public virtual IImageMatrix CreatePreferredMatrix()
        {
            return (IImageMatrix)Activator.CreateInstance(PreferredMatrixType);
        }

        public virtual bool MatrixSupported(Type matrixType)
        {
            Verify.Argument.IsNotNull(matrixType, "matrixType");

            // Only exact type equality counts; subclasses of a supported type are not accepted.
            return SupportedMatrixTypes.Any(t => t == matrixType);
        }

        public virtual bool MatrixSupported(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            return MatrixSupported(matrix.GetType());
        }

        public virtual bool MatrixSupported<T>() where T : class, IImageMatrix
        {
            return MatrixSupported(typeof(T));
        }

        #region Distribution support

        public void AttachMatrix([NotNull] IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");
            Type type = matrix.GetType();

            // The support check happens outside the lock, so an unsupported matrix is refused
            // before shared state is touched.
            if (!MatrixSupported(matrix))
            {
                throw new NotSupportedException("Specified matrix is not supported by this image provider.");
            }

            lock (SyncMatrices)
            {
                List<IImageMatrix> list;
                if (_attachedMatrices.TryGetValue(type, out list))
                {
                    // Duplicates are found with List.Contains, which uses the matrix's Equals.
                    if (list.Contains(matrix))
                    {
                        throw new ArgumentException("Specified matrix is already attached.", "matrix");
                    }
                    list.Add(matrix);
                }
                else
                {
                    list = new List<IImageMatrix> { matrix };
                    _attachedMatrices.Add(type, list);
                }
            }
        }

        public void DetachMatrix([NotNull] IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");
            lock (SyncMatrices)
            {
                Type type = matrix.GetType();
                List<IImageMatrix> list;
                if (_attachedMatrices.TryGetValue(type, out list))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Removal uses reference identity, unlike the Equals-based duplicate check
                        // in AttachMatrix.
                        if (matrix == list[i])
                        {
                            list.RemoveAt(i);
                            if (list.Count == 0)
                            {
                                _attachedMatrices.Remove(type);
                            }
                            return;
                        }
                    }
                }

                throw new ArgumentException("Specified matrix was not attached.", "matrix");
            }
        }

        public void DetachAllMatrices()
        {
            lock (SyncMatrices)
            {
                _attachedMatrices.Clear();
            }
        }

        #endregion

        #region OnXxx stubs

        protected virtual void OnPreferredMatrixTypeChanged()
        {
            PreferredMatrixTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Протекторованные методы для производных источников изображений

        /// <summary>
        /// Must be called when deriviated device has receive one or more imges.
        /// </summary>
        /// <param name="args"></param>
        protected void RaiseMatrixUpdated(MatrixUpdatedEventArgs args)
        {
            lock (SyncMatrices)
            {
                // Handlers run while the lock is held, so a handler that attaches or detaches from
                // another thread and waits on it will deadlock.
                MatrixUpdated?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Returns True if any matrix has been attached.
        /// </summary>
        protected bool MatrixTypeRequested(Type matrixType)
        {
            lock (SyncMatrices)
            {
                return _attachedMatrices.ContainsKey(matrixType);
            }
        }

        protected bool MatrixTypeRequested<T>()
        {
            return MatrixTypeRequested(typeof(T));
        }

        /// <summary>
        /// Distributes specified matrix to all clients.
        /// </summary>
        /// <remarks>
        /// Method uses CopyTo for matrices and can throw NotSupportedException.
        /// </remarks>
        /// <exception cref="NotSupportedException">
        ///  One of the recipient does not support the format of the supplied matrix
        /// </exception>
        /// <param name="matrix"></param>
        protected void DistributeMatrix(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            lock (SyncMatrices)
            {
                List<IImageMatrix> list;
                if (_attachedMatrices.TryGetValue(matrix.GetType(), out list))
                {
                    // The source matrix itself may be attached; it is skipped so it is not copied
                    // onto itself.
                    foreach (IImageMatrix m in list.Where(m => matrix != m))
                    {
                        matrix.CopyTo(m);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Distributes specified image data to all clients.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="data"></param>
        /// <param name="stride"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected void DistributeData(
            ImageDataFormat format,
            IntPtr data, int stride, int width, int height)
        {
            lock (SyncMatrices)
            {
                // Every type group receives the data; a group whose conversion is not supported is
                // skipped and its frame is dropped.
                foreach (var kv in _attachedMatrices)
                {
                    try
                    {
                        DistributeData(kv.Value, format, data, stride, width, height);
                    }
                    catch (NotSupportedException)
                    {
                        // данные потеряны
                    }
                }
            }
        }

        /// <summary>
        /// Distributes specified image data to all clients.
        /// </summary>
        /// <param name="imageData"></param>
        protected void DistributeData(ImageData imageData)
        {
            Verify.Argument.IsNotNull(imageData, "imageData");
            lock (SyncMatrices)
            {
                foreach (var kv in _attachedMatrices)
                {
                    try
                    {
                        DistributeData(kv.Value, imageData);
                    }
                    catch (NotSupportedException)
                    {
                        // данные потеряны
                    }
                }
            }
        }

        /// <summary>
        /// Distributes image data from specified arguments only for clients with specified matrix type.
        /// </summary>
        /// <typeparam name="TMatrix">Phantom type parameter for target matrices, not used.</typeparam>
        /// <param name="format"></param>
        /// <param name="data"></param>
        /// <param name="stride"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected void DistributeData<TMatrix>(
            ImageDataFormat format,
            IntPtr data, int stride, int width, int height)
            where TMatrix : IImageMatrix
        {
            lock (SyncMatrices)
            {
                List<IImageMatrix> list;
                // Only the exact TMatrix key is served, so subclasses attached under their own
                // type do not receive the data.
                if (_attachedMatrices.TryGetValue(typeof(TMatrix), out list))
                {
                    DistributeData(list, format, data, stride, width, height);
                }
            }
        }

        /// <summary>
        /// Distributes image data from specified argument only for clients with specified matrix type.
        /// </summary>
        /// <typeparam name="TMatrix">Phantom type parameter for target matrices, not used.</typeparam>
        /// <param name="imageData"></param>
        protected void DistributeData<TMatrix>(ImageData imageData)
            where TMatrix : IImageMatrix
        {
            lock (SyncMatrices)
            {
                List<IImageMatrix> list;
                if (_attachedMatrices.TryGetValue(typeof(TMatrix), out list))
                {
                    DistributeData(list, imageData);
                }
            }
        }

        #endregion

        #region Private helper routines

        /// <summary>
        /// Packs specified <see cref="ImageData"/> to matrix type of each first matrix
        /// in <paramref name="list"/> and duplicates result to each next matrix in list.
        /// </summary>
        /// <param name="list">List of image matrices.</param>
        /// <param name="imageData"></param>
        private static void DistributeData(IEnumerable<IImageMatrix> list, ImageData imageData)
        {
            IImageMatrix first = null;
            foreach (IImageMatrix matrix in list)
            {
                // Conversion runs once per type group, into the first matrix, and the rest get
                // cheaper matrix copies.
                if (first == null)
                {
                    first = matrix;
                    ColorSpaceConverter.GetConverter(imageData.Format, first.DataFormat)
                       .ConvertToMatrix(imageData, first);
                    continue;
                }

                first.CopyTo(matrix);
            }
        }

        /// <summary>
        /// Packs specified image data to matrix type of each first matrix
        /// in <paramref name="list"/> and duplicates result to each next matrix in list.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="format"></param>
        /// <param name="data"></param>
        /// <param name="stride"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private static void DistributeData(IEnumerable<IImageMatrix> list,
                                   ImageDataFormat format, IntPtr data, int stride, int width, int height)
        {
            IImageMatrix first = null;
            foreach (IImageMatrix matrix in list)
            {
                if (first == null)
                {
                    first = matrix;
                    // The first matrix is resized before conversion; the others take on its size
                    // through CopyTo.
                    first.Resize(width, height);
                    ColorSpaceConverter.GetConverter<IFromPackedColorConverter>(format, first.DataFormat)
                        .ConvertToMatrix(data, stride, width, height, first);
                    continue;
                }

                first.CopyTo(matrix);

            }
        }

        #endregion

    }
}
