/*
 * Gives coordinate transforms a common base that stores the source and target coordinate systems
 * and turns single-item mappings into batch ones. Each batch overload walks the input once, calls
 * the matching abstract per-item method in input order and returns a new list, so the whole
 * sequence is evaluated at call time. The second class adds the reverse direction, BackTransform,
 * with the same batch pattern, for maps within one space.
 */
using System.Collections.Generic;
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.TransformCS
{
    /// <summary>
    /// Базауый класс для преобразования координат
    /// </summary>
    public abstract class BaseTransform : ITransform
    {
        //стандартный конструктор
        protected BaseTransform(ICoordinateSystem inital,
            ICoordinateSystem final)
        {
            InitialCs = inital;
            FinalCs = final;
        }

        //Реализация интерфейса ITransform
        public ICoordinateSystem InitialCs { get; }
        public ICoordinateSystem FinalCs { get; }

        /// <summary>
        /// Results keep the input order, an empty sequence gives an empty list, and an exception
        /// from any item ends the whole call.
        /// </summary>
        public IEnumerable<IPointNd> Transform(IEnumerable<IPointNd> points)
        {
            var retPoints = new List<IPointNd>();
            foreach (var point in points)
            {
                retPoints.Add(Transform(point));
            }
            return retPoints;
        }

        public IEnumerable<IVectorNd> Transform(IEnumerable<IVectorNd> points)
        {
            var retPoints = new List<IVectorNd>();
            foreach (var point in points)
            {
                retPoints.Add(Transform(point));
            }
            return retPoints;
        }

        /// <summary>
        /// Derived classes map a single point here, and the batch overloads above call it for each
        /// item.
        /// </summary>
        public abstract IPointNd Transform(IPointNd point);

        public abstract IVectorNd Transform(IVectorNd vector);
    }

    /// <summary>
    /// Базовый класс для преобразований, переводящих все точки одного пространства в другие точки того же пространства
    /// </summary>
    public abstract class BaseTransformInOneSpase : BaseTransform, ITransformInOneSpase
    {
        //базовый конструктор
        protected BaseTransformInOneSpase(ICoordinateSystem inital,
            ICoordinateSystem final)
            : base(inital, final)
        {
        }

        //Реализация интерфейса ITransformInOneSpase
        public IEnumerable<IPointNd> BackTransform(IEnumerable<IPointNd> points)
        {
            // Same pattern as the batch Transform, but each item goes through the abstract
            // per-item BackTransform.
            var retPoints = new List<IPointNd>();
            foreach (var point in points)
            {
                retPoints.Add(BackTransform(point));
            }
            return retPoints;
        }

        public IEnumerable<IVectorNd> BackTransform(IEnumerable<IVectorNd> points)
        {
            var retPoints = new List<IVectorNd>();
            foreach (var point in points)
            {
                retPoints.Add(BackTransform(point));
            }
            return retPoints;
        }

        public abstract IPointNd BackTransform(IPointNd point);

        public abstract IVectorNd BackTransform(IVectorNd point);
    }
}
