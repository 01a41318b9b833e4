using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Read-only view of a frame range of a controller; every enumeration opens a fresh enumerator
    /// that attaches its own matrix to the controller and returns a clone per frame.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    internal class ImageProviderControllerEnumerable<TMatrix> : ICollection<TMatrix>, ICollection 
        where TMatrix : class, IImageMatrix
    {
        private readonly Func<TMatrix> _matrixFactory;
        private readonly int _startFrameNum;
        private readonly IImageProviderController _controller;

        public IImageProviderController Controller
        {
            get { return _controller; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProviderControllerEnumerable{TMatrix}"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="matrixFactory">The matrix factory.</param>
        /// <param name="startFrameNum">The start frame num.</param>
        /// <param name="frameCount">The frame count.</param>
        public ImageProviderControllerEnumerable(IImageProviderController controller, Func<TMatrix> matrixFactory, int startFrameNum = 0, int frameCount = -1)
        {
            Verify.Argument.IsNotNull(controller, "controller");
            Verify.Argument.IsNotNull(matrixFactory, "matrixFactory");

            _controller = controller;
            _matrixFactory = matrixFactory;

            // The start frame must lie inside the controller, so an empty controller (Count 0)
            // rejects every start value, even the default 0.
            if (startFrameNum < 0 || startFrameNum >= _controller.Count)
            {
                throw new ArgumentOutOfRangeException("startFrameNum");
            }

            // -1 means "to the end": with Count 100 and start 30 this gives 70 frames.
            if (frameCount == -1)
            {
                frameCount = _controller.Count - startFrameNum;
            }

            // Any other negative value or a range running past the last frame is rejected; zero is
            // allowed and yields an empty collection.
            if (frameCount < 0 || frameCount > _controller.Count - startFrameNum)
            {
                throw new ArgumentOutOfRangeException("frameCount");
            }

            _startFrameNum = startFrameNum;
            // Count is fixed here and is not recomputed if the controller's frame count changes
            // later.
            Count = frameCount;
        }

        #region Implementation of ICollection<TMatrix>
        
        /// <summary>
        /// Добавляет объект в коллекцию.
        /// </summary>
        /// 
        /// <param name="item">Объект, который требуется добавить в коллекцию.</param>
        void ICollection<TMatrix>.Add(TMatrix item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Удаляет все элементы из коллекции.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">
        /// Коллекция предназначена только для чтения.
        /// </exception>
        void ICollection<TMatrix>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Определяет, содержит ли коллекция заданное значение.
        /// </summary>
        /// <returns>
        /// Значение true, если объект <paramref name="item"/> найден в коллекции, в противном случае — значение false.
        /// </returns>
        /// <param name="item">Объект, который требуется найти в коллекции.</param>
        bool ICollection<TMatrix>.Contains(TMatrix item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Копирует элементы коллекции в массив, начиная с определенного индекса массива.
        /// </summary>
        /// 
        /// <param name="array">
        /// Одномерный массив, в который копируются элементы из этой коллекции. Массив должен иметь индексацию, начинающуюся с нуля.
        /// </param>
        /// <param name="arrayIndex">
        /// Отсчитываемый от нуля индекс в массиве <paramref name="array"/>, в котором начинается копирование.
        /// </param>
        public void CopyTo(TMatrix[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex", "must be >= 0");
            }

            // The whole range must fit: with Count 70, an array of length 100 accepts arrayIndex 0
            // through 30.
            if (arrayIndex + Count > array.Length)
            {
                throw new ArgumentException("arrayIndex");
            }

            int i = arrayIndex;
            // Copying runs a full enumeration, which moves the controller's current frame and
            // decodes every frame in the range again.
            foreach (TMatrix m in _controller.Enumerate<TMatrix>(_matrixFactory, _startFrameNum, Count))
            {
                array[i++] = m;
            }
        }

        #endregion
        #region Implementation of ICollection
        
        /// <summary>
        /// Копирует элементы объекта <see cref="T:System.Collections.ICollection"/> в массив <see cref="T:System.Array"/>, начиная с определенного индекса массива <see cref="T:System.Array"/>.
        /// </summary>
        /// <param name="array">
        /// Одномерный массив <see cref="T:System.Array"/>, в который копируются элементы текущего объекта <see cref="T:System.Collections.ICollection"/>. <see cref="T:System.Array"/> должен иметь индексацию, начинающуюся с нуля.
        /// </param><param name="arrayIndex">
        /// Индекс в массиве <paramref name="array"/>, начиная с которого выполняется копирование.
        /// </param>
        public void CopyTo(Array array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex", "must be >= 0");
            }

            // The same bounds rule as the generic overload; element type compatibility is left to
            // Array.SetValue.
            if (arrayIndex + Count > array.Length)
            {
                throw new ArgumentException("arrayIndex");
            }

            int i = arrayIndex;
            foreach (TMatrix m in _controller.Enumerate<TMatrix>(_matrixFactory, _startFrameNum, Count))
            {
                array.SetValue(m, i++);
            }
        }

        /// <summary>
        /// Возвращает количество элементов, содержащихся в объекте <see cref="T:System.Collections.ICollection"/>.
        /// </summary>
        /// <returns>
        /// Количество элементов, содержащихся в объекте <see cref="T:System.Collections.ICollection"/>.
        /// </returns>
        public int Count { get; private set; }

        public object SyncRoot
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsSynchronized
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
        #region Implementation of ICollection<PixelMatrix>


        /// <summary>
        /// Возвращает значение, показывающее, доступен ли объекту <see cref="T:System.Collections.Generic.ICollection`1"/> только для чтения.
        /// </summary>
        /// 
        /// <returns>
        /// Значение true, если объект <see cref="T:System.Collections.Generic.ICollection`1"/> доступен только для чтения, в противном случае — значение false. 
        /// </returns>
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Удаляет первое вхождение указанного объекта из объекта <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// Значение true, если объект <paramref name="item"/> успешно удален из объекта <see cref="T:System.Collections.Generic.ICollection`1"/>; в противном случае — значение false. Данный метод также возвращает значение false, если параметр <paramref name="item"/> не найден в исходном объекте <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        /// 
        /// <param name="item">Объект, который требуется удалить из объекта <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </param><exception cref="T:System.NotSupportedException">Объект <see cref="T:System.Collections.Generic.ICollection`1"/> предназначен только для чтения.
        /// </exception>
        bool ICollection<TMatrix>.Remove(TMatrix item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Возвращает перечислитель, который перебирает элементы коллекции.
        /// </summary>
        /// 
        /// <returns>
        /// Объект <see cref="T:System.Collections.IEnumerator"/>, который может использоваться для перебора элементов коллекции.
        /// </returns>
        public IEnumerator<TMatrix> GetEnumerator()
        {
            // Each call moves the shared controller to the start frame, so two enumerations
            // running at once on the same controller disturb each other.
            return new ImageProviderControllerEnumerator<TMatrix>(_controller, _matrixFactory, _startFrameNum, Count);
        }

        /// <summary>
        /// Возвращает перечислитель, который перебирает элементы коллекции.
        /// </summary>
        /// 
        /// <returns>
        /// Объект <see cref="T:System.Collections.IEnumerator"/>, который может использоваться для перебора элементов коллекции.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
