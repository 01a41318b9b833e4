using System;
using System.Reflection;
using System.Linq.Expressions;

using Dalledor.AppServices;

using static Dalledor.Verify.Argument;

namespace Dalledor.Reflection;

/// <summary>
/// Provides extension methods to facilitate modifying instances that implement the <see cref="IParametersSource{TParameters}"/> interface.
/// </summary>
public static class ParametersSourceExtensions
{
    /// <summary>
    /// Creates a <see cref="ParametersModificationContext{TParameters}"/> for the specified <see cref="IParametersSource{TParameters}"/> instance,
    /// allowing modifications to its parameters within a context.
    /// </summary>
    /// <typeparam name="TParameters">The type of the parameters within the <see cref="IParametersSource{TParameters}"/>.</typeparam>
    /// <param name="parametersSource">The <see cref="IParametersSource{TParameters}"/> instance containing the parameters to be modified.</param>
    /// <returns>A <see cref="ParametersModificationContext{TParameters}"/> instance that provides a context for modifying the parameters.</returns>
    /// <exception cref="ArgumentNullException">Thrown when the provided <paramref name="parametersSource"/> is null.</exception>
    public static ParametersModificationContext<TParameters> Modify<TParameters>
        (this IParametersSource<TParameters> parametersSource) where TParameters : class
    {
        // This rejects null before the context reads Parameters, so the failure names the
        // argument.
        IsNotNull(parametersSource);

        return new(parametersSource);
    }

    /// <summary>
    /// Provides a context for modifying the parameters of an <see cref="IParametersSource{TParameters}"/> instance.
    /// This context tracks changes to the parameters and applies them to the <see cref="IParametersSource{TParameters}"/> upon disposal.
    /// </summary>
    /// <typeparam name="TParameters">The type of the parameters within the <see cref="IParametersSource{TParameters}"/>.</typeparam>
    public sealed class ParametersModificationContext<TParameters> : IDisposable where TParameters : class
    {
        internal ParametersModificationContext(IParametersSource<TParameters> parametersSource)
        {
            IsNotNull(parametersSource);

            this.ParametersSource = parametersSource;
            // The snapshot is taken from Parameters once, when the context is created; changes
            // made to the source after this are not seen and are overwritten on dispose.
            this.SnapshotBuilder = Dalledor.Reflection.SnapshotBuilder.Create<TParameters>(parametersSource.Parameters);
        }

        /// <summary>
        /// Gets the <see cref="IParametersSource{TParameters}"/> instance whose parameters are being modified.
        /// </summary>
        [NotNull] private IParametersSource<TParameters> ParametersSource { get; }

        /// <summary>
        /// Gets or sets the <see cref="SnapshotBuilder{T}"/> used to track and build the modified parameters.
        /// </summary>
        [NotNull] private SnapshotBuilder<TParameters> SnapshotBuilder { get; set; }

        /// <summary>
        /// Gets a value indicating whether the parameters have been modified within this context.
        /// </summary>
        public Boolean IsModified => this.SnapshotBuilder.IsModified;

        /// <summary>
        /// Resets the modification context, discarding any changes made to the parameters.
        /// </summary>
        public void Reset()
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            // A fresh snapshot drops staged changes and also picks up the current Parameters
            // value, not the original one.
            this.SnapshotBuilder = Dalledor.Reflection.SnapshotBuilder.Create<TParameters>(this.ParametersSource.Parameters);
        }

        /// <summary>
        /// Sets the value of the specified property within the parameters.
        /// </summary>
        /// <typeparam name="V">The type of the property value.</typeparam>
        /// <param name="property">An expression tree representing the property to modify.</param>
        /// <param name="value">The new value for the property.</param>
        public void SetValue<V>(Expression<Func<TParameters, V>> property, V? value)
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            // Changes only touch the builder; the source sees nothing until Dispose.
            this.SnapshotBuilder.SetValue(property, value);
        }

        /// <summary>
        /// Sets the value of the specified property, identified by its <see cref="PropertyInfo"/>, within the parameters.
        /// </summary>
        /// <param name="propertyInfo">The <see cref="PropertyInfo"/> representing the property to modify.</param>
        /// <param name="value">The new value for the property.</param>
        /// <exception cref="ArgumentException">Thrown when the property is read-only.</exception>
        public void SetValue(PropertyInfo propertyInfo, Object? value)
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            this.SnapshotBuilder.SetValue(propertyInfo, value);
        }

        /// <summary>
        /// Sets the value of the specified property, identified by its name, within the parameters.
        /// </summary>
        /// <param name="propertyName">The name of the property to modify.</param>
        /// <param name="value">The new value for the property.</param>
        /// <exception cref="ArgumentException">Thrown when the specified property is not found.</exception>
        public void SetValue(String propertyName, Object? value)
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            this.SnapshotBuilder.SetValue(propertyName, value);
        }

        /// <summary>
        /// Gets a value indicating whether this context has been disposed.
        /// </summary>
        public Boolean IsDisposed { get; private set; }

        /// <summary>
        /// Disposes the context and applies any modifications made to the parameters to the <see cref="ParametersSource"/>.
        /// </summary>
        public void Dispose()
        {
            if(!this.IsDisposed)
            {
                // The built object is always written back, even when IsModified is false, so the
                // source's setter runs on every first dispose.
                this.ParametersSource.Parameters = this.SnapshotBuilder.Build();

                // The flag is set only after the write succeeds, so if Build or the setter throws,
                // a later Dispose tries again.
                this.IsDisposed = true;
            }
        }
    }
}
