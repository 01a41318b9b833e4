/*
 * Defines the chain that turns each handler method parameter into an expression that reads its
 * value from the request when the compiled delegate runs. Each resolver returns an expression or
 * null, and CompositeParameterResolver asks them in order and takes the first non-null result, so
 * list order decides which source wins. Exact-type resolvers hand out the listener context,
 * request, response, user, WebSocket or the parsed request body, and EntityParameterResolver
 * deserializes data contract types from the body. ParameterResolutionContext carries the root
 * resolver along so a resolver can recurse into nested arguments.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;
using System.Collections.Generic;
using Dalledor.Framework;
using Dalledor.Http.Content;
using System.Xml;
using System.Security.Principal;
using System.Linq;
using System.Net;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Net.WebSockets;

namespace Dalledor.Http
{
	public partial class HttpMethodRequestHandler
	{
		#region IParameterResolver

		private interface IParameterResolver
		{
			Expression TryResolve(ParameterResolutionContext context);
		}

		/// <summary>
		/// Everything a resolver needs for one target; HttpListenerContext is the lambda's
		/// parameter expression, not a live request, because resolution happens while the delegate
		/// is being built.
		/// </summary>
		private sealed class ParameterResolutionContext
		{
			public ParameterResolutionContext(IParameterResolver rootParameterResolver, IResolutionTarget resolutionTarget, HttpMethodRequestHandler httpHandler, Expression httpListenerContext)
			{
				Verify.Argument.IsNotNull(rootParameterResolver, nameof(rootParameterResolver));
				Verify.Argument.IsNotNull(resolutionTarget, nameof(resolutionTarget));
				Verify.Argument.IsNotNull(httpHandler, nameof(httpHandler));
				Verify.Argument.IsNotNull(httpListenerContext, nameof(httpListenerContext));

				RootParameterResolver = rootParameterResolver;
				ResolutionTarget = resolutionTarget;
				HttpHandler = httpHandler;
				HttpListenerContext = httpListenerContext;
			}

			[NotNull]
			public IParameterResolver RootParameterResolver { get; }

			[NotNull]
			public IResolutionTarget ResolutionTarget { get; }

			[NotNull]
			public HttpMethodRequestHandler HttpHandler { get; }

			[NotNull]
			public Expression HttpListenerContext { get; }
		}

		/// <summary>
		/// Template for resolvers that test first and build second; TryResolve returns null
		/// whenever CanResolve says no.
		/// </summary>
		private abstract class ParameterResolver : IParameterResolver
		{
			protected abstract bool CanResolve(ParameterResolutionContext context);

			protected abstract Expression ResolveCore(ParameterResolutionContext context);

			/// <summary>
			/// True when the target has no ValueSourceAttribute or its source equals the given one,
			/// so an untagged Stream binds to the body but a Stream tagged Headers does not.
			/// </summary>
			protected static bool ValueSourceMatches(ParameterResolutionContext context, ValueSource valueSource)
			{
				var valueSourceAttributes = context.ResolutionTarget.AttributeProvider.GetCustomAttributes(typeof(ValueSourceAttribute), inherit: true);
				return (valueSourceAttributes.Length != 1) || (((ValueSourceAttribute)valueSourceAttributes[0]).ValueSource == valueSource);
			}

			public Expression TryResolve(ParameterResolutionContext context)
			{
				Verify.Argument.IsNotNull(context, nameof(context));
				if (!CanResolve(context))
				{
					return null;
				}
				return ResolveCore(context);
			}
		}

		// Type T must match exactly.
		private abstract class ExactTypeParameterResolver<T> : ParameterResolver
		{
			/// <summary>
			/// E.g. a MemoryStream parameter is not matched by the Stream resolver, since only
			/// Stream itself equals typeof(T).
			/// </summary>
			protected override bool CanResolve(ParameterResolutionContext context)
			{
				return (context.ResolutionTarget.Type == typeof(T));
			}
		}

		private sealed class ContextParameterResolver : ExactTypeParameterResolver<IHttpListenerContext>
		{
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				// Hands back the lambda parameter itself, so the handler receives the same context
				// object that was passed to the compiled delegate.
				return context.HttpListenerContext;
			}
		}

		private sealed class InputStreamParameterResolver : ExactTypeParameterResolver<Stream>
		{
			protected override bool CanResolve(ParameterResolutionContext context)
			{
				return base.CanResolve(context) && ValueSourceMatches(context, ValueSource.Body);
			}

			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				// Yields context.Request.InputStream unread; the handler method is left to consume
				// it.
				return PropertyOf<IHttpListenerRequest>(PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "Request"), "InputStream");
			}
		}

		private sealed class RequestParameterResolver : ExactTypeParameterResolver<IHttpListenerRequest>
		{
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				return PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "Request");
			}
		}

		private sealed class ResponseParameterResolver : ExactTypeParameterResolver<IHttpListenerResponse>
		{
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				return PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "Response");
			}
		}

		private sealed class PrincipalParameterResolver : ExactTypeParameterResolver<IPrincipal>
		{
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				// Binds an IPrincipal parameter to context.User of the current request.
				return PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "User");
			}
		}

		private sealed class WebSocketParameterResolver : ExactTypeParameterResolver<IHttpListenerWebSocket>
		{
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				return PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "WebSocket");
			}
		}

		private sealed class XDocumentParameterResolver : ExactTypeParameterResolver<XDocument>
		{
			protected override bool CanResolve(ParameterResolutionContext context)
			{
				return base.CanResolve(context) && ValueSourceMatches(context, ValueSource.Body);
			}

			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				var stream = PropertyOf<IHttpListenerRequest>(PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "Request"), "InputStream");
				// XDocument.Load(Stream) reads the whole body when the argument is evaluated,
				// inside the compiled handler's try block, so a parse failure is answered by its
				// general catch with 500.
				return Expression.Call(typeof(XDocument).GetMethod("Load", BindingFlags.Static | BindingFlags.Public, null, CallingConventions.Any, new[] { typeof(Stream) }, null), stream);
			}
		}

		private sealed class XmlDocumentParameterResolver : ExactTypeParameterResolver<XmlDocument>
		{
			protected override bool CanResolve(ParameterResolutionContext context)
			{
				return base.CanResolve(context) && ValueSourceMatches(context, ValueSource.Body);
			}

			/// <summary>
			/// Produces a block that creates the document, clears its XmlResolver, loads the body
			/// and yields the document as the block's value.
			/// </summary>
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				var stream = PropertyOf<IHttpListenerRequest>(PropertyOf<IHttpListenerContext>(context.HttpListenerContext, "Request"), "InputStream");
				var load = typeof(XmlDocument).GetMethod("Load", BindingFlags.Instance | BindingFlags.Public, null, CallingConventions.Any, new[] { typeof(Stream) }, null);
				// XmlResolver is set to null before Load so that external DTDs or entities
				// referenced by the body are not fetched.
				var setXmlResolver = typeof(XmlDocument).GetProperty("XmlResolver").GetSetMethod();

				var document = Expression.Variable(typeof(XmlDocument), "document");
				return Expression.Block(typeof(XmlDocument), new[]
				{
					document
				},
					Expression.Assign(document, Expression.New(typeof(XmlDocument))),
					Expression.Call(document, setXmlResolver, Expression.Constant(null, typeof(XmlResolver))),
					Expression.Call(document, load, stream),
					document);
			}
		}

		private sealed class EntityParameterResolver : ParameterResolver
		{
			/// <summary>
			/// Looked up once per process by name on WebApi.
			/// </summary>
			private static MethodInfo ReadRequestBodyMethod { get; } = typeof(WebApi).GetMethod("ReadRequestBody", BindingFlags.Public | BindingFlags.Static);

			/// <summary>
			/// Any type carrying DataContractAttribute counts as an entity, regardless of a
			/// ValueSourceAttribute on the parameter.
			/// </summary>
			private static bool IsEntityType(Type type)
			{
				if (type == null)
					return false;

				var attrib = type.GetCustomAttribute<DataContractAttribute>();
				return attrib != null;
			}

			protected override bool CanResolve(ParameterResolutionContext context)
			{
				var type = context.ResolutionTarget.Type;
				return IsEntityType(type);
			}

			/// <summary>
			/// Calls WebApi.ReadRequestBody(context, services, type) and casts the result; on any
			/// exception it closes the response with 406 Not Acceptable if it is still open and
			/// yields null, so the handler method is then invoked with null for this argument.
			/// </summary>
			protected override Expression ResolveCore(ParameterResolutionContext context)
			{
				var type = context.ResolutionTarget.Type;
				var readRequestBodyCall = Expression.Call(null, ReadRequestBodyMethod, context.HttpListenerContext, Expression.Constant(context.HttpHandler.Services), Expression.Constant(type));

				return Expression.TryCatch(
						Expression.Convert(readRequestBodyCall, type), 
						Expression.Catch(typeof(Exception), Expression.Block(type, NoParameters, EnsureRequestIsClosed(context.HttpListenerContext, HttpStatusCode.NotAcceptable), Expression.Constant(null, type)))
				   );
			}
		}

		/// <summary>
		/// List order is priority: in the root list the entity resolver sits before the query
		/// string resolver, so a data contract type is read from the body, never from the query
		/// string.
		/// </summary>
		private sealed class CompositeParameterResolver : IParameterResolver
		{
			public CompositeParameterResolver(IReadOnlyList<IParameterResolver> parameterResolvers)
			{
				Verify.Argument.IsNotNull(parameterResolvers, nameof(parameterResolvers));
				ParameterResolvers = parameterResolvers;
			}

			[NotNull]
			private IReadOnlyList<IParameterResolver> ParameterResolvers { get; }

			/// <summary>
			/// Returns null only when every resolver returned null; exceptions thrown by a resolver
			/// are not caught here.
			/// </summary>
			public Expression TryResolve(ParameterResolutionContext context)
			{
				Verify.Argument.IsNotNull(context, nameof(context));

				foreach (var parameterResolver in ParameterResolvers)
				{
					var expression = parameterResolver.TryResolve(context);
					if (expression != null)
						return expression;
				}
				return null;
			}
		}

		#endregion
	}
}
