using System.Collections.Generic;
using Dalledor.Primitives;

namespace Dalledor.IPL
{
    /// <summary>
    /// Содержит информацию об одном объекте сцены
    /// </summary> 
    public sealed class LabelObject
    {
        /// <summary>
        /// Список координат пикселей составляющих объект
        /// </summary>        
        public List<Point> PixelList { get; }

        /// <summary>
        /// Количество пикселей составляющих объект
        /// </summary>
        public int CountPixels { 
            get
            {
                return PixelList.Count;
            } 
        }

        /// <summary>
        /// Создает экземпляр объекта.
        /// </summary>        
        public LabelObject()
        {            
            PixelList = new List<Point>();
        }

        /// <summary>
        /// Добавить пиксель в список объекта
        /// </summary>
        /// <param name="point">Координта пикселя</param>
        public void AddPoint(Point point)
        {
            // The list does not reject duplicates, so adding the same point twice counts it twice.
            PixelList.Add(point);
        }

        /// <summary>
        /// Удалить пиксель из списка объекта
        /// </summary>
        /// <param name="point">Координта пикселя</param>
        public void DeletePoint(Point point)
        {
            // Remove takes out only the first equal point, and does nothing if the point is
            // absent.
            PixelList.Remove(point);
        }
    }
}
