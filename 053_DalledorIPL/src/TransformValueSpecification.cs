using System;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Предоставляет методы для создания экземпляров специфицированных значений трансформации.
    /// </summary>
    public static class TransformValueSpecification
    {
        #region Static Create methods.

        /// <summary>
        ///     Создает экземпляр специфицированного значения трансформации используя пользовательский гетер.
        /// </summary>
        /// <typeparam name="T">Тип значения.</typeparam>
        /// <param name="getter">Значение гетера.</param>
        /// <returns>Экземпляр специфицированного значения трансформации.</returns>
        public static ITransformValueSpecification<T> Create<T>(Func<BoundsTransformContext, T> getter)
        {
            // The getter runs on every GetValue call, against the context passed at that time.
            return new TransformValueSpecification<T>(getter);
        }

        /// <summary>
        ///     Создает экземпляр специфицированного значения трансформации используа константное значение.
        /// </summary>
        /// <typeparam name="T">Тип значения.</typeparam>
        /// <param name="value">Значение специфицированного значения трансформации.</param>
        /// <returns>Экземпляр специфицированного значения трансформации.</returns>
        public static ITransformValueSpecification<T> Create<T>(T value)
        {
            // The value is fixed and does not depend on the context passed to GetValue.
            return new ConstantTransformValueSpecification<T>(value);
        }

        #endregion // Static Create methods.

        #region Static public properties.

        /// <summary>
        ///     Предоставляет специфицированное значение трансформации от горизонтальной позиции центра изображения.
        /// </summary>
        public static ITransformValueSpecification<float> CenterX { get; } = new TransformValueSpecification<float>(context => context.CurrentBounds.X + context.CurrentBounds.Width / 2f);

        /// <summary>
        ///     Предоставляет специфицированное значение трансформации от вертикальной позиции центра изображения.
        /// </summary>
        public static ITransformValueSpecification<float> CenterY { get; } = new TransformValueSpecification<float>(context => context.CurrentBounds.Y + context.CurrentBounds.Height / 2f);

        #endregion
    }

    /// <summary>
    ///     Описывает специфицированное значение трансформации.
    /// </summary>
    /// <typeparam name="T">Тип значения.</typeparam>
    public class TransformValueSpecification<T> : ITransformValueSpecification<T>
    {
        /// <summary>
        /// Evaluated on each GetValue call, so the result follows the bounds current at that call
        /// rather than at construction.
        /// </summary>
        private readonly Func<BoundsTransformContext, T> _getter;

        #region	ITransformValueSpecification<T> implementation.

        /// <summary>
        /// A null context throws before the getter runs.
        /// </summary>
        public T GetValue(BoundsTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            return _getter(context);
        }

        #endregion

        /// <summary>
        /// A null getter is rejected here, so GetValue never invokes null.
        /// </summary>
        public TransformValueSpecification(Func<BoundsTransformContext, T> getter)
        {
            Verify.Argument.IsNotNull(getter, nameof(getter));

            _getter = getter;
        }
    }

    #endregion
}
