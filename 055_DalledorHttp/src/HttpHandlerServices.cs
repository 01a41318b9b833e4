/*
 * Builds the selectors that handlers use to choose content encodings and serializers, and creates
 * request filters by type. One encoder selector covers all given encoders, and the second holds
 * only the default encoder. Both lists are logged at debug level. Filters come from
 * ResolveService, which by default calls Activator.CreateInstance, so a filter type needs a public
 * parameterless constructor unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Diagnostics.Logs;
using Dalledor.Http.Content;

namespace Dalledor.Http {
    public class HttpHandlerServices : IHttpHandlerServices {
        public HttpHandlerServices(
            IEnumerable<IContentEncoder> contentEncoders,
            IEnumerable<IContentSerializer> contentSerializers
        ) {
            Verify.Argument.IsNotNull(contentEncoders, "contentEncoders");
            Verify.Argument.IsNotNull(contentSerializers, "contentSerializers");

            ContentEncoderSelector          = new ContentEncoderSelector(contentEncoders);
            // Holds only DefaultContentEncoder, whatever encoders were passed in.
            ContentEncoderSelectorDefaultOnly = new ContentEncoderSelector(new IContentEncoder[] { ContentEncoderSelector.DefaultContentEncoder });
            ContentSerializerSelector       = new ContentSerializerSelector(contentSerializers);

            Log.DebugFormat("encodings: {0}", string.Join(", ", ContentEncoderSelector.ContentEncoders.Select(e => e.ContentEncoding)));
            Log.DebugFormat("serializers: {0}", string.Join(", ", ContentSerializerSelector.Serializers.Select(s => s.ContentType.ToString())));
        }

        #region Private Variables

        private static readonly ILog Log = LogManager.GetLog(typeof(HttpHandlerServices));

        #endregion

        public IContentEncoderSelector ContentEncoderSelector {
            get;
        }

        public IContentEncoderSelector ContentEncoderSelectorDefaultOnly {
            get;
        }

        public IContentSerializerSelector ContentSerializerSelector {
            get;
        }

        /// <summary>
        /// Virtual so a subclass can resolve types from another source; the default creates a new
        /// instance on every call.
        /// </summary>
        protected virtual object ResolveService(Type type) {
            return Activator.CreateInstance(type);
        }

        public IHttpRequestFilter GetFilter(Type filterType) {
            Verify.Argument.IsNotNull(filterType, "filterType");

            // The cast throws InvalidCastException when the resolved object does not implement
            // IHttpRequestFilter.
            return (IHttpRequestFilter)ResolveService(filterType);
        }
    }
}
