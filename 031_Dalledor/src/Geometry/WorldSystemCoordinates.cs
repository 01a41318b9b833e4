using System;
using System.Collections.Generic;
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry._2D;

namespace Dalledor.Geometry
{
    /// <summary>
    /// Система координат
    /// </summary>
    public static class WorldSystemCoordinates
    {
        /// <summary>
        /// One registered system per dimension. Transforms and hyperplanes match systems by
        /// reference, so points must share the exact instance kept here.
        /// </summary>
        private static readonly SortedList<int, ICoordinateSystem> Wsc;
        /// <summary>
        /// Возвращает и задаёт размерность системы по умолчанию.
        /// </summary>
        public static int DefaultDimention { get; set; }

        /// <summary>
        /// Возвращает основную трёхмерную систему координат
        /// </summary>
        public static ICoordinateSystem3D Default3DSystemCoordinate => GetCoordinateSystem(3) as ICoordinateSystem3D;

        /// <summary>
        /// Возвращает основную двухмерную систему координат
        /// </summary>
        public static ICoordinateSystem2D Default2DSystemCoordinate => GetCoordinateSystem(2) as ICoordinateSystem2D;

        /// <summary>
        /// Systems are created lazily on first request; only the default dimension, 3, is set here.
        /// </summary>
        static WorldSystemCoordinates()
        {
            Wsc = new SortedList<int, ICoordinateSystem>();
            DefaultDimention = 3;
        }
        
        /// <summary>
        /// Возращает систему координат для выбранного измерения.
        /// Если таковой не существует- он её создаёт.
        /// </summary>
        /// <param name="dimention">Измерение {2, 3,...}.</param>
        /// <returns></returns>
        public static ICoordinateSystem GetCoordinateSystem(int dimention)
        {
            // The lock makes check-and-create atomic, so concurrent first calls for one dimension
            // create only one system.
            lock (Wsc)
            {
                if (!Wsc.ContainsKey(dimention))
                    CreateCoordinateSystem(dimention);
                return Wsc[dimention];
            }
        }

        /// <summary>
        /// Задаёт указанную систему координат.
        /// </summary>
        /// <param name="cs"></param>
        public static void SetCoordinateSystem(ICoordinateSystem cs)
        {
            // Replacing a registered system does not update points already made with the old
            // instance, so they then fail reference checks against the new one.
            lock (Wsc)
            {
                if (!Wsc.ContainsKey(cs.Dimension))
                    Wsc.Add(cs.Dimension, cs);
                else
                    Wsc[cs.Dimension] = cs;
            }
        }
        /// <summary>
        /// Возвращает систему координат по умолчанию.
        /// </summary>
        /// <returns></returns>
        public static ICoordinateSystem GetDefaultCoordinateSystem() => GetCoordinateSystem(DefaultDimention);

        /// <summary>
        /// Задаёт систему координат по умолчанию
        /// </summary>
        /// <param name="cs"></param>
        public static void SetDefaultCoordinateSystem(ICoordinateSystem cs)
        {
            // The dimension is set first; the registration that follows makes
            // GetDefaultCoordinateSystem return cs itself.
            DefaultDimention = cs.Dimension;
            SetCoordinateSystem(cs);
        }

        /// <summary>
        /// Создание и регистрация системы координат
        /// </summary>
        /// <param name="dimention"></param>
        private static void CreateCoordinateSystem(int dimention)
        {
            // Callers check ContainsKey first; registering an existing dimension a second time
            // throws.
            if (Wsc.ContainsKey(dimention))
                throw new ArgumentException("Координатная система уже зарегистрирована");
            // Dimensions 2 and 3 get their own Cartesian types; any other value, including zero or
            // negative, goes to DecartNdCoordinateSystem without a check here.
            switch (dimention)
            {
                case 2:
                    Wsc.Add(dimention, new Decart2DCoordinateSystem("Cartesian 2D Coordinate System"));
                    break;
                case 3:
                    Wsc.Add(dimention, new Decart3DCoordinateSystem("Cartesian 3D Coordinate System"));
                    break;
                default:
                    Wsc.Add(dimention, new DecartNdCoordinateSystem(dimention));
                    break;
            }
        }
    }
}
