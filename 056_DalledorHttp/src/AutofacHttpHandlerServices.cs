/*
 * Supplies HttpHandlerServices with service lookup from an Autofac component context, and passes
 * the encoders and serializers on to the base class.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Dalledor.Http.Content;
using Dalledor.Verify;

namespace Dalledor.Http
{
    public class AutofacHttpHandlerServices : HttpHandlerServices
    {
        public AutofacHttpHandlerServices(
            [NotNull] IComponentContext componentContext,
            [NotNull] IEnumerable<IContentEncoder> contentEncoders,
            [NotNull] IEnumerable<IContentSerializer> contentSerializers)
            : base(contentEncoders, contentSerializers)
        {
            Argument.IsNotNull(componentContext, nameof(componentContext));

            this.ComponentContext = componentContext;
        }

        [NotNull]
        protected IComponentContext ComponentContext { get; }

        /// <summary>
        /// Delegates to Autofac's Resolve, which throws when the type is not registered instead of
        /// returning null.
        /// </summary>
        protected override object ResolveService(Type type)
        {
            return this.ComponentContext.Resolve(type);
        }
    }
}
