using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    internal sealed class ImageProviderControllerEnumerator<TMatrix> : IEnumerator<TMatrix>
        where TMatrix : class, IImageMatrix
    {
        private readonly IImageProviderController _controller;
        private readonly TMatrix _matrix;
        private readonly int _startFrameNum;
        private readonly int _stopFrameNum;


        public ImageProviderControllerEnumerator(IImageProviderController controller, Func<TMatrix> matrixFactory, int startFrameNum, int frameCount)
        {
            Verify.Argument.IsNotNull(controller, "controller");
            Verify.Argument.IsNotNull(matrixFactory, "matrixFactory");

            _controller = controller;

            // The factory is called once; this single matrix receives every frame and is never
            // exposed through the generic Current.
            _matrix = matrixFactory.Invoke();

            // The runtime type of the created matrix is checked, not TMatrix, because the
            // controller distributes frames by exact type.
            if (_controller.MatrixSupported(_matrix.GetType()) == false)
            {
                throw new ArgumentException("Supplied source doesn't support '" + typeof(TMatrix).Name + "' matrix type.", "controller");
            }

            if (startFrameNum < 0 || startFrameNum >= _controller.Count)
            {
                throw new ArgumentOutOfRangeException("startFrameNum");
            }
            if (frameCount < 0 || frameCount > _controller.Count - startFrameNum)
            {
                throw new ArgumentOutOfRangeException("frameCount");
            }

            _startFrameNum = startFrameNum;
            _stopFrameNum = startFrameNum + frameCount;

            // Reset runs before attaching, so the seek to the start frame happens while this
            // matrix is not yet receiving frames.
            Reset();

            _controller.AttachMatrix(_matrix);
        }


        #region Implementation of IEnumerator<TMatrix>

        public TMatrix Current { get; private set; }

        /// <summary>
        /// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
        /// </summary>
        public void Dispose()
        {
            // Detaching is what stops the controller writing into the matrix; an enumerator that
            // is never disposed stays attached.
            _controller.DetachMatrix(_matrix);
        }

        #endregion
        #region Implementation of IEnumerator

        /// <summary>
        /// Возвращает текущий элемент в коллекции.
        /// </summary>
        /// <returns>
        /// Текущий элемент в коллекции.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">
        /// Перечислитель помещается перед первым элементом коллекции или после последнего элемента.
        /// </exception>
        object IEnumerator.Current
        {
            // Like the generic Current, this returns the clone and not the live working matrix.
            get { return Current; }
        }

        /// <summary>
        /// Выполняет переход к следующему элементу коллекции.
        /// </summary>
        /// <returns>
        /// true, если перечислитель смог перейти к следующему элементу; значение false, если перечислитель достиг конца коллекции.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">
        /// Коллекция была изменена после создания перечислителя.
        /// </exception>
        public bool MoveNext()
        {
            // The first call advances from the start frame set by Reset, so whether that frame
            // itself is returned depends on how GoNext and Current move in the controller.
            if (_controller.GoNext() == false)
            {
                return false;
            }

            // The stop frame is exclusive: start 10 with 5 frames returns frames below 15.
            if (_controller.Current >= _stopFrameNum)
            {
                return false;
            }

            // Cloning gives callers a copy that later frames cannot overwrite.
            Current = (TMatrix)_matrix.Clone();
            return true;
        }

        /// <summary>
        /// Устанавливает перечислитель в его начальное положение, то есть перед первым элементом коллекции.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">
        /// Коллекция была изменена после создания перечислителя.
        /// </exception>
        public void Reset()
        {
            // Seeking the controller here also moves it for any other consumer sharing it.
            _controller.Current = _startFrameNum;
        }

        #endregion
    }
}
