using System.Collections.Generic;

namespace Dalledor.IPL
{
    /// <summary>
    /// Содержит информацию об объекте выделения
    /// </summary>
    public sealed class LabelObjects
    {
        /// <summary>
        /// The width and height of 0 here mean no image size has been set.
        /// </summary>
        public LabelObjects()
        {
            Width = 0;
            Heigth = 0;
            Objects = new List<LabelObject>();
        }

        public LabelObjects(int width, int height)
        {
            Width = width;
            Heigth = height;
            Objects = new List<LabelObject>();
        }

        /// <summary>
        /// The given list is kept as it is, not copied, so later changes to it are seen through
        /// Objects. Passing null would make AddObject and CountObjects throw.
        /// </summary>
        public LabelObjects(int width, int height, List<LabelObject> objects)
        {
            Width = width;
            Heigth = height;
            Objects = objects;
        }

        /// <summary>
        /// Добавить объект в список объектов выделения
        /// </summary>
        /// <param name="labelObject">Объект выделения</param>
        public void AddObject(LabelObject labelObject)
        {
            Objects.Add(labelObject);
        }

        /// <summary>
        /// Колличество объектов в списке объектов выделения
        /// </summary>
        public int CountObjects {
            get
            {
                return Objects.Count;
            }
        }

        /// <summary>
        /// Список объектов выделения
        /// </summary>
        public List<LabelObject> Objects { get; }

        /// <summary>
        /// Ширина изображения выделения
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Высота изображения выделения
        /// </summary>
        public int Heigth { get; }
    }
}
