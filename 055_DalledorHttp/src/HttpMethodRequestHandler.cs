/*
 * Dispatches each HTTP request to a method of the derived handler class chosen by the request's
 * HTTP method. On first use of a derived type, HandlersProvider scans its methods for
 * HttpMethodHandlerAttribute and wraps each in a MethodCompiler, and the result is cached per
 * type. Each handler instance then asks those compilers for delegates, which resolve parameters,
 * call the method, send its result and close the response, all compiled as expression trees bound
 * to that instance. Handle looks the delegate up by method name, falls back to 405 or 501 when
 * none exists, and closes the response afterwards unless the handler went asynchronous.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;
using System.Linq;
using System.Net;
using System.IO;
using Dalledor.Framework;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Security.Principal;
using Dalledor.Http.Content;
using System.Collections.Concurrent;
using System.Text;
using Dalledor.Diagnostics.Logs;
using System.Threading.Tasks;

namespace Dalledor.Http
{
	public partial class HttpMethodRequestHandler : IHttpRequestHandler
	{
		/// <summary>
		/// Per-type cache of scanned methods shared by all instances; under a race GetOrAdd may run
		/// HandlersProvider.Create more than once, but only one result is stored and returned.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, HandlersProvider> _handlersProviders = new ConcurrentDictionary<Type, HandlersProvider>();

		protected static readonly ILog Log = LogManager.GetLog(typeof(HttpMethodRequestHandler));

		/// <summary>
		/// Case-sensitive set, so a request method "get" is neither dispatched nor known and is
		/// answered with 501.
		/// </summary>
		private static ISet<string> KnownHttpMethods { get; } = new HashSet<string>
		{
			"OPTIONS", "GET", "HEAD", "POST", "PUT", "PATCH", "DELETE", "TRACE", "CONNECT", "LINK", "UNLINK"
		};

		/// <summary>
		/// Order is priority: exact framework types first, then body readers, then data contract
		/// entities, then query string or header values, and last complex types built through their
		/// constructors.
		/// </summary>
		private static IParameterResolver RootParameterResolver { get; } = new CompositeParameterResolver(new IParameterResolver[]
		{
			new ContextParameterResolver(),
			new RequestParameterResolver(),
			new InputStreamParameterResolver(),
			new ResponseParameterResolver(),
			new PrincipalParameterResolver(),
			new WebSocketParameterResolver(),
			new XDocumentParameterResolver(),
			new XmlDocumentParameterResolver(),
			new EntityParameterResolver(),
			new QueryStringOrHeaderParameterResolver(),
			new ComplexTypeParameterResolver()
		});

		/// <summary>
		/// AccessControl and Services are set before GetHandlers because compiling the delegates
		/// reads both from this instance.
		/// </summary>
		protected HttpMethodRequestHandler(IHttpHandlerServices services)
		{
			Verify.Argument.IsNotNull(services, nameof(services));

			// Read once from the class or a base class; null when absent, which leaves the CORS
			// headers off.
			AccessControl = GetType().GetCustomAttributes(typeof(AccessControlAttribute), true).OfType<AccessControlAttribute>().FirstOrDefault();
			Services = services;
			Handlers = GetHandlers();
		}

		private AccessControlAttribute AccessControl { get; }

		protected IHttpHandlerServices Services { get; }

		/// <summary>
		/// Maps HTTP method names to compiled delegates; a value is null when that method's
		/// parameters could not be resolved.
		/// </summary>
		private IReadOnlyDictionary<string, Action<IHttpListenerContext>> Handlers { get; }

		private IReadOnlyDictionary<string, Action<IHttpListenerContext>> GetHandlers()
		{
			// Scanning is cached per type, but compiling happens here for each instance, since
			// every delegate embeds this instance as a constant.
			return _handlersProviders.GetOrAdd(GetType(), HandlersProvider.Create).GetHandlers(this);
		}

		public void Handle(IHttpListenerContext context)
		{
			Verify.Argument.IsNotNull(context, nameof(context));

			// Used as the dictionary key as it stands, so the lookup is case-sensitive.
			var httpMethod = context.Request.HttpMethod;
			try
			{
				Action<IHttpListenerContext> handler;
				// A null delegate is treated like a missing handler.
				if (Handlers.TryGetValue(httpMethod, out handler) && handler != null)
				{
					handler(context);
				}
				else if (KnownHttpMethods.Contains(httpMethod))
				{
					// A known method without a handler gets 405 with an Allow header, e.g. DELETE
					// on a class that handles only GET.
					HandleDefault(context);
				}
				else
				{
					HandleUnknown(context);
				}
			}
			catch (HttpListenerException)
			{
				// A listener failure aborts the response rather than passing it to HandleError or
				// closing it.
				context.Response.Abort();
				return;
			}
			catch (Exception exc)
			{
				Log.Warn(string.Format("Error handling HTTP request '{0} {1}'", context.Request.HttpMethod, context.Request.Url), exc);
				try
				{
					// If HandleError itself throws, the response is aborted and the final close is
					// skipped.
					HandleError(context, exc);
				}
				catch
				{
					context.Response.Abort();
					return;
				}
			}

			// Skipped when the delegate started async work, since the task continuation closes the
			// response later, and when the context reports the response cannot be closed.
			if (context.CanCloseResponse && !context.IsExecutingAsynchronously)
			{
				context.Response.Close();
			}
		}

		/// <summary>
		/// Registered as the OPTIONS handler unless the class has its own or suppresses it; Allow
		/// lists every registered method, including OPTIONS itself.
		/// </summary>
		protected virtual void HandleOptionsDefault(IHttpListenerContext context)
		{
			var response = context.Response;
			if (!response.IsDisposed)
			{
				response.AddHeader("Allow", string.Join(", ", Handlers.Keys));
				if (AccessControl != null && !string.IsNullOrWhiteSpace(AccessControl.AllowedOrigin))
				{
					response.AddHeader("Access-Control-Allow-Origin", AccessControl.AllowedOrigin);
					// With no explicit lists, the allowed methods repeat the registered handlers
					// and the allowed headers default to Content-Type.
					var allowedMethods = AccessControl.AllowedMethods ?? Handlers.Keys.ToArray();
					response.AddHeader("Access-Control-Allow-Methods", string.Join(", ", allowedMethods));
					var allowedHeaders = AccessControl.AllowedHeaders ?? new[] { "Content-Type" };
					response.AddHeader("Access-Control-Allow-Headers", string.Join(", ", allowedHeaders));
				}
			}
		}

		/// <summary>
		/// Only sets status 500 and an empty body; Handle closes the response afterwards when it
		/// may.
		/// </summary>
		protected virtual void HandleError(IHttpListenerContext context, Exception exception)
		{
			var response = context.Response;
			if (!response.IsDisposed)
			{
				response.ContentLength = 0L;
				response.StatusCode = (int)HttpStatusCode.InternalServerError;
			}
		}

		protected virtual void HandleDefault(IHttpListenerContext context)
		{
			var response = context.Response;
			if (!response.IsDisposed)
			{
				// Allow lists the registered method names, so the client learns which methods this
				// resource does serve.
				response.AddHeader("Allow", string.Join(", ", Handlers.Keys));
				response.ContentLength = 0L;
				response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
			}
		}

		/// <summary>
		/// Unknown method names get 501 with an empty body.
		/// </summary>
		protected virtual void HandleUnknown(IHttpListenerContext context)
		{
			var response = context.Response;
			if (!response.IsDisposed)
			{
				response.ContentLength = 0L;
				response.StatusCode = (int)HttpStatusCode.NotImplemented;
			}
		}

		/// <summary>
		/// Includes non-public properties; a misspelled name makes GetProperty return null, which
		/// Expression.Property rejects with an exception while the tree is built.
		/// </summary>
		private static Expression PropertyOf<T>(Expression instance, string propertyName)
		{
			var property = typeof(T).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return Expression.Property(instance, property);
		}

		private static ParameterExpression[] NoParameters => Preallocated<ParameterExpression>.EmptyArray;

		/// <summary>
		/// Builds: if (response not disposed, and for success also context.CanCloseResponse) try {
		/// CloseWithHttpStatusCode(response, code, description) } catch {}. Error closes skip the
		/// CanCloseResponse test, so a failure is reported whenever the response is still open.
		/// </summary>
		private static Expression EnsureRequestIsClosed(Expression context, Expression statusCode, Expression statusDescription = null, bool isSuccess = false)
		{
			var closeMethod = typeof(HttpListenerResponseExtensions).GetMethod("CloseWithHttpStatusCode");
			// Expression.And on two booleans evaluates both sides.
			Expression canClose = isSuccess
				? (Expression)Expression.And(CanProcessRequest(context), Expression.Property(context, typeof(IHttpListenerContext).GetProperty("CanCloseResponse")))
				: CanProcessRequest(context);

			// Exceptions from closing are swallowed so they cannot replace the outcome already
			// being reported.
			return Expression.IfThen(canClose,
				Expression.TryCatch(
					Expression.Call(null, closeMethod, PropertyOf<IHttpListenerContext>(context, "Response"), statusCode, statusDescription ?? Expression.Constant(null, typeof(string))),
					Expression.Catch(typeof(Exception), Expression.Empty())));
		}

		private static Expression EnsureRequestIsClosed(Expression context, HttpStatusCode statusCode, string statusDescription = null, bool isSuccess = false)
		{
			// Wraps a constant status and description in expressions for the overload above.
			return EnsureRequestIsClosed(context, Expression.Constant(statusCode), Expression.Constant(statusDescription, typeof(string)), isSuccess);
		}

		/// <summary>
		/// Expression for !context.Response.IsDisposed, the gate used both for closing and for
		/// running a handler body.
		/// </summary>
		private static Expression CanProcessRequest(Expression context)
		{
			return Expression.Not(PropertyOf<IHttpListenerResponse>(PropertyOf<IHttpListenerContext>(context, "Response"), "IsDisposed"));
		}

		/// <summary>
		/// Null-checked so a handler that returned a null stream does not fail in the finally
		/// block.
		/// </summary>
		private static Expression SafeDispose(Expression instance)
		{
			var dispose = typeof(IDisposable).GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public);
			return Expression.IfThen(
				Expression.ReferenceNotEqual(instance, Expression.Constant(null, instance.Type)),
				Expression.Call(instance, dispose));
		}

		#region AccessControl

		[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
		protected class AccessControlAttribute : Attribute
		{
			/// <summary>
			/// With no arguments the origin is "*", and the method and header lists fall back to
			/// the handler's own methods and Content-Type.
			/// </summary>
			public AccessControlAttribute(string allowedOrigin = "*", string[] allowedMethods = null, string[] allowedHeaders = null)
			{
				AllowedOrigin = allowedOrigin;
				AllowedMethods = allowedMethods;
				AllowedHeaders = allowedHeaders;
			}

			public string AllowedOrigin { get; }

			public string[] AllowedMethods { get; }

			public string[] AllowedHeaders { get; }
		}

		#endregion

		#region HandlersProvider

		/// <summary>
		/// Built once per handler type; holds one provider per distinct HTTP method name.
		/// </summary>
		private sealed class HandlersProvider
		{
			private readonly IHandlerProvider[] _providers;

			public static HandlersProvider Create(Type type)
			{
				return new HandlersProvider(type);
			}

			/// <summary>
			/// Produces a readable signature such as "Void Get(Int32 id)" for warnings.
			/// </summary>
			private static string MethodSignatureToString(MethodInfo method)
			{
				var result = new StringBuilder();

				result.Append(method.ReturnType.Name);
				result.Append(" ");
				result.Append(method.Name);

				result.Append("(");
				result.Append(string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)));
				result.Append(")");

				return result.ToString();
			}

			private HandlersProvider(Type type)
			{
				var providers = new Dictionary<string, IHandlerProvider>();

				// Static and instance, public and non-public methods are all scanned; static
				// methods are later called without an instance.
				foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static |  BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (method.IsGenericMethodDefinition)
						continue;

					var attributes = method.GetCustomAttributes<HttpMethodHandlerAttribute>();
					foreach (var attr in attributes)
					{
						// A name outside KnownHttpMethods is only logged; it still registers, and
						// Handle dispatches it because the handler lookup comes before the
						// known-method test.
						if (!KnownHttpMethods.Contains(attr.HttpMethod))
						{
							Log.Warn(type.Name + ": unknown HTTP method handler registered (" + attr.HttpMethod + ")");
						}

						var handlerProvider = TryCreateHandlerProvider(type, method, attr.HttpMethod, attr.SuccessStatusCode);
						if (handlerProvider != null)
						{
							// registered another http method handler with the same http method name?
							if (providers.ContainsKey(attr.HttpMethod))
							{
								// The later registration replaces the earlier one after a warning,
								// so the class ends with one handler per method name.
								Log.Warn(type.Name + ": duplicate HTTP method handler (" + attr.HttpMethod + " => " + method.Name + ")");
								providers[attr.HttpMethod] = handlerProvider;
							}
							else
							{
								providers.Add(attr.HttpMethod, handlerProvider);
							}
						}
						else
						{
							Log.Warn(type.Name + ": unable to register HTTP " + attr.HttpMethod + " handler: " + MethodSignatureToString(method));
						}
					}
				}

				if (providers.Count == 0)
				{
					// A class with no handlers gets no default OPTIONS handler either, so every
					// request to it ends in 405 or 501.
					Log.Warn(type.Name + ": no registered HTTP method handlers");
				}
				else
				{
					// should add a default OPTIONS handler?
					// must suppress default Options handler?
					if (!providers.ContainsKey("OPTIONS") && type.GetCustomAttribute<SuppressDefaultOptionsHandlerAttribute>(true) == null)
					{
						const string optionsDefaultHandlerName = nameof(HandleOptionsDefault);
						// GetMethod on the runtime type finds a subclass override of
						// HandleOptionsDefault if there is one.
						MethodInfo optionsDefaultHandler = type.GetMethod(optionsDefaultHandlerName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						// Compiled like any handler: its single IHttpListenerContext parameter
						// binds to the context, and since it returns void the response is closed
						// with 200 after it runs.
						var handlerProvider = TryCreateHandlerProvider(type, optionsDefaultHandler, "OPTIONS");
						if (handlerProvider != null)
						{
							providers.Add("OPTIONS", handlerProvider);
						}
						else
						{
							Log.Warn(type.Name + ": unable to register default HTTP OPTIONS handler.");
						}
					}

					// Logs the final list of served methods, including a default OPTIONS handler
					// just added.
					Log.DebugFormat("{0}: Allow {1}", type.Name, string.Join(", ", providers.Values.Select(p => p.HttpMethod)));
				}

				// Provider order follows dictionary enumeration; GetHandlers keys them by name, so
				// order does not affect dispatch.
				_providers = providers.Values.ToArray();
			}

			private static HandlerMethodDescription CreateMethodDescription(Type type, MethodInfo methodInfo, string httpMethod, HttpStatusCode successStatusCode = HttpStatusCode.OK)
			{
				// Filters from the class come first, then those on the method; Distinct keeps the
				// first occurrence, so a filter named on both runs once, in its class position.
				var methodFilters = type.GetCustomAttributes<HttpFilterAttribute>().Select(a => a.FilterType);
				var typeFilters = methodInfo.GetCustomAttributes<HttpFilterAttribute>().Select(a => a.FilterType);
				var filters = methodFilters.Concat(typeFilters).Distinct().ToArray();

				// The method's CacheControlAttribute wins over the class's; with neither, caching
				// is disabled.
				var cacheControl = methodInfo.GetCustomAttribute<CacheControlAttribute>()?.GetCacheControl() ?? type.GetCustomAttribute<CacheControlAttribute>()?.GetCacheControl() ?? CacheControl.DisableCache;

				return new HandlerMethodDescription(type, methodInfo, filters, httpMethod, successStatusCode, cacheControl);
			}

			private static IHandlerProvider TryCreateHandlerProvider(Type type, MethodInfo methodInfo, string httpMethod,
				HttpStatusCode successStatusCode = HttpStatusCode.OK)
			{
				// Compilation is deferred until an instance asks for its handler.
				return new MethodCompiler(CreateMethodDescription(type, methodInfo, httpMethod, successStatusCode));
			}

			public IReadOnlyDictionary<string, Action<IHttpListenerContext>> GetHandlers(HttpMethodRequestHandler instance)
			{
				// Keys cannot collide because the providers came from a dictionary keyed by HTTP
				// method.
				var result = new Dictionary<string, Action<IHttpListenerContext>>(_providers.Length);
				foreach (var handler in _providers)
				{
					result.Add(handler.HttpMethod, handler.GetHandler(instance));
				}
				return result;
			}
		}

		#endregion

		#region MethodCompiler

		/// <summary>
		/// Compiles one handler method into an Action&lt;IHttpListenerContext&gt;; Description is
		/// fixed per method, and the instance is supplied at each compile.
		/// </summary>
		private class MethodCompiler : IHandlerProvider
		{
			/// <summary>
			/// TryCatch needs the body and its handlers to have one type; the catches produce void,
			/// so the result assignment is wrapped in a void block.
			/// </summary>
			private static Expression ReturnVoid(Expression expression, params ParameterExpression[] parameters)
			{
				return Expression.Block(typeof(void), parameters, expression);
			}

			/// <summary>
			/// Each parameter is resolved through the root resolver against the lambda's context
			/// parameter; one unresolved parameter makes the method uncompilable and returns null.
			/// </summary>
			private static Expression[] ResolveParameters(HttpMethodRequestHandler instance, MethodInfo methodInfo, Expression context)
			{
				var parameters = methodInfo.GetParameters();
				Expression[] arguments = new Expression[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					var resolutionContext = new ParameterResolutionContext(RootParameterResolver, new ParameterResolutionTarget(parameters[i]), instance, context);
					var resolvedExpression = RootParameterResolver.TryResolve(resolutionContext);
					if (resolvedExpression == null)
						return null;
					arguments[i] = resolvedExpression;
				}
				return arguments;
			}

			/// <summary>
			/// Applied in call order: later attributes overwrite earlier values for the same
			/// header, and a null value deletes it, e.g. class X-Frame-Options=DENY followed by
			/// method X-Frame-Options=null leaves no such header.
			/// </summary>
			private static void GrabHeaders(IEnumerable<HttpResponseHeaderAttribute> attributes, Dictionary<string, string> headers)
			{
				if (attributes != null)
				{
					foreach (var attr in attributes)
					{
						if (attr.Value != null)
						{
							// override header caused by new declaration.
							headers[attr.Header] = attr.Value;
						}
						else
						{
							// remove header caused by new declaration.
							headers.Remove(attr.Header);
						}
					}
				}
			}

			private static Expression SetHeaders(Expression context, Expression body, Dictionary<string, string> headers)
			{
				// Adds the headers ahead of the body in one block, so they are on the response
				// before the method writes or closes it.
				if (headers != null && headers.Count > 0)
				{
					MemberExpression response = Expression.Property(context, typeof(IHttpListenerContext).GetProperty("Response"));
					MethodInfo addHeader = typeof(IHttpListenerResponse).GetMethod("AddHeader");

					var expressions = new Expression[headers.Count + 1];
					var index = 0;
					foreach (var header in headers)
					{
						expressions[index++] = Expression.Call(response, addHeader, Expression.Constant(header.Key), Expression.Constant(header.Value));
					}

					// body
					expressions[expressions.Length - 1] = body;

					body = Expression.Block(typeof(void), NoParameters, expressions);
				}
				return body;
			}

			/// <summary>
			/// Filter instances are fetched from Services once at compile time and embedded as
			/// constants, so one filter instance serves every request of this handler; null types
			/// and filters the services do not return are skipped.
			/// </summary>
			private IReadOnlyList<Expression> FetchFilters(HttpMethodRequestHandler instance, Expression context, LabelTarget returnTarget)
			{
				var filters = new List<IHttpRequestFilter>();
				if (Description.FilterTypes != null && Description.FilterTypes.Length != 0)
				{
					foreach (var type in Description.FilterTypes)
					{
						if (type != null)
						{
							var filter = instance.Services.GetFilter(type);
							if (filter != null)
							{
								filters.Add(filter);
							}
						}
					}
				}

				var filterExpressions = new List<Expression>();
				if (filters.Count > 0)
				{
					var processMethod = typeof(IHttpRequestFilter).GetMethod("Process");
					foreach (var filter in filters)
					{
						// Each filter becomes switch (filter.Process(context)) { case Stop:
						// return; }, so any result other than Stop continues to the next filter.
						var filterExpression = Expression.Switch(Expression.Call(Expression.Constant(filter), processMethod, context), Expression.SwitchCase(Expression.Return(returnTarget), Expression.Constant(FilterResult.Stop)));
						filterExpressions.Add(filterExpression);
					}
				}

				return filterExpressions;
			}

			/// <summary>
			/// The result block is the filters in order, then the body, then the return label that
			/// Stop jumps to, which skips the body.
			/// </summary>
			private static Expression ApplyFilters(Expression body, IReadOnlyList<Expression> filterExpressions, LabelTarget returnTarget)
			{
				if (filterExpressions != null && filterExpressions.Count > 0)
				{
					// top down
					List<Expression> filteredBody = new List<Expression>(filterExpressions)
					{
						// run method
						body,

						// return target
						Expression.Label(returnTarget)
					};

					body = Expression.Block(typeof(void), NoParameters, filteredBody.ToArray());
				}
				return body;
			}

			/// <summary>
			/// Runs the call and then, if the result is non-null, Send writes it to the response; a
			/// null result closes the response with 404.
			/// </summary>
			private Expression ForIContent(Expression callMethod, Expression context, ParameterExpression value)
			{
				var response = PropertyOf<IHttpListenerContext>(context, "Response");
				var send = typeof(IContent).GetMethod("Send");
				var notNullSendResponse = Expression.IfThenElse
				(
					Expression.NotEqual(Expression.Constant(null, value.Type), value),
					Expression.Call(value, send, response),
					EnsureRequestIsClosed(context, HttpStatusCode.NotFound) // Not Found
				);

				return Expression.Block(typeof(void), new[] { value },
					callMethod,
					notNullSendResponse
				);
			}

			private Expression ForStream(Expression callMethod, Expression context, ParameterExpression value)
			{
				var sendStream = typeof(WebApi).GetMethod("SendStream", BindingFlags.Public | BindingFlags.Static);
				// The stream is sent with the method's success status from the description.
				var sendStreamCall = Expression.Call(null, sendStream, context, Expression.Convert(value, typeof(Stream)), Expression.Constant(Description.SuccessStatusCode));

				// The returned stream is always disposed, including when sending it fails; the
				// variable is declared outside the try, so the finally block can see it.
				return Expression.Block(typeof(void), new[] { value }, Expression.TryFinally(
					Expression.Block(typeof(void), callMethod, sendStreamCall),
					SafeDispose(value)
				));
			}

			/// <summary>
			/// Any other return type is boxed to object and sent through WebApi.SendResponse with
			/// the services, success status and cache control.
			/// </summary>
			private Expression ForEntity(Expression callMethod, Expression context, HttpMethodRequestHandler instance, ParameterExpression value)
			{
				var methodInfo = typeof(WebApi).GetMethod("SendResponse", BindingFlags.Public | BindingFlags.Static);
				var methodCall = Expression.Call(null, methodInfo, context,
					Expression.Constant(instance.Services), Expression.Convert(value, typeof(object)),
					Expression.Constant(Description.SuccessStatusCode), Expression.Constant(Description.CacheControl));

				return Expression.Block(typeof(void), new[] { value },
					callMethod,
					methodCall
				);
			}

			private Action<IHttpListenerContext> TryCompile(HttpMethodRequestHandler instance)
			{
				Expression body;
				var context = Expression.Parameter(typeof(IHttpListenerContext), "context");
				var arguments = ResolveParameters(instance, Description.MethodInfo, context);
				// Null propagates to GetHandlers, which stores it, and Handle then treats the
				// method as missing.
				if (arguments == null)
				{
					// it was not possible to find a suitable constructor for a parameter
					return null;
				}

				if (Description.MethodInfo.ReturnType == typeof(void))
				{
					var exceptionParameter = Expression.Parameter(typeof(Exception), "exc");
					var httpHandlerExceptionParameter = Expression.Parameter(typeof(HttpHandlerException), "exc");

					// The HttpHandlerException catch comes before the general one; catch blocks
					// are tried in order, so reversing them would turn every handler exception
					// into 500.
					var callMethod = Expression.TryCatch(Expression.Call(Description.MethodInfo.IsStatic ? null : Expression.Constant(instance), Description.MethodInfo, arguments),
						Expression.Catch(httpHandlerExceptionParameter, EnsureRequestIsClosed(context,
							PropertyOf<HttpHandlerException>(httpHandlerExceptionParameter, "StatusCode"),
							PropertyOf<HttpHandlerException>(httpHandlerExceptionParameter, "Message"),
							false)),
						Expression.Catch(exceptionParameter, EnsureRequestIsClosed(context, HttpStatusCode.InternalServerError)));
					// On success the response closes with SuccessStatusCode, but only if the
					// context allows closing and the response is not already disposed.
					body = Expression.Block(typeof(void), NoParameters,
						callMethod,
						EnsureRequestIsClosed(context, Description.SuccessStatusCode, isSuccess: true));
				}
				else
				{
					// Holds the method's result so the branches below can send it after the
					// guarded call.
					var resultParameter = Expression.Variable(Description.MethodInfo.ReturnType);
					var exceptionParameter = Expression.Parameter(typeof(Exception), "exc");
					var httpHandlerExceptionParameter = Expression.Parameter(typeof(HttpHandlerException), "exc");

					var callMethod = Expression.TryCatch(
						ReturnVoid(Expression.Assign(resultParameter, Expression.Call(Description.MethodInfo.IsStatic ? null : Expression.Constant(instance), Description.MethodInfo, arguments))),
						Expression.Catch(httpHandlerExceptionParameter, EnsureRequestIsClosed(context,
							PropertyOf<HttpHandlerException>(httpHandlerExceptionParameter, "StatusCode"),
							PropertyOf<HttpHandlerException>(httpHandlerExceptionParameter, "Message"),
							false)),
						Expression.Catch(exceptionParameter, EnsureRequestIsClosed(context, HttpStatusCode.InternalServerError)));

					// async?
					if (typeof(Task).IsAssignableFrom(Description.MethodInfo.ReturnType))
					{
						// context.IsExecutingAsynchronously = true;
						var setAsyncFlagCall = Expression.Assign(PropertyOf<IHttpListenerContext>(context, "IsExecutingAsynchronously"), Expression.Constant(true));

						// task.ContinueWith(HandleTaskResult)
						if (Description.MethodInfo.ReturnType == typeof(Task))
						{
							// The TaskResultHandler is constructed inside the lambda, so each
							// request gets its own, holding that request's context.
							var taskResultHandlerCtor = typeof(TaskResultHandler).GetConstructor(new[] { typeof(IHttpListenerContext), typeof(HandlerMethodDescription) });
							var handlerCall = Expression.New(taskResultHandlerCtor, context, Expression.Constant(Description));
							// ContinueWith(Action<Task>) runs after the task ends in any state, so
							// faults and cancellation are answered too.
							var handleTaskResult = typeof (Task).GetMethod("ContinueWith", new [] {typeof (Action<Task>)});
							var callContinueMethod = Expression.Call(resultParameter, handleTaskResult, PropertyOf<TaskResultHandler>(handlerCall, "HandleTaskResultAction"));

							// The async flag is set after the call so Handle skips its own close
							// and leaves the response to the continuation.
							body = Expression.Block(typeof(void), new[] { resultParameter }, callMethod, setAsyncFlagCall, callContinueMethod);
						}
						else
						{
							// A Task-derived return type must have exactly one generic argument,
							// taken as the result type; otherwise compilation throws
							// NotSupportedException.
							var typeArguments = Description.MethodInfo.ReturnType.GetGenericArguments();
							if (typeArguments == null || typeArguments.Length != 1)
							{
								throw new NotSupportedException("Unsupported method return type: " + Description.MethodInfo.ReturnType.Name);
							}

							var taskResultHandlerType = typeof (TaskResultHandler<>).MakeGenericType(typeArguments[0]);
							var taskResultHandlerCtor = taskResultHandlerType.GetConstructor(new[] { typeof(IHttpListenerContext), typeof(IHttpHandlerServices), typeof(HandlerMethodDescription) });
							var handlerCall = Expression.New(taskResultHandlerCtor, context, Expression.Constant(instance.Services), Expression.Constant(Description));
							// Picks ContinueWith(Action<Task<T>>) on the concrete return type so
							// the handler receives the typed task.
							var handleTaskResult = Description.MethodInfo.ReturnType.GetMethod("ContinueWith", new [] {typeof (Action<>).MakeGenericType(Description.MethodInfo.ReturnType)});
							var callContinueMethod = Expression.Call(resultParameter, handleTaskResult, Expression.Property(handlerCall, taskResultHandlerType.GetProperty("HandleTaskResultAction")));

							body = Expression.Block(typeof(void), new[] { resultParameter }, callMethod, setAsyncFlagCall, callContinueMethod);
						}
					}
					else
					{
						// IContent is tested before Stream, so a type implementing both is sent as
						// content.
						if (typeof(IContent).IsAssignableFrom(Description.MethodInfo.ReturnType))
						{
							body = ForIContent(callMethod, context, resultParameter);
						}
						else if (typeof(Stream).IsAssignableFrom(Description.MethodInfo.ReturnType))
						{
							body = ForStream(callMethod, context, resultParameter);
						}
						else
						{
							// Everything else, including plain value types, is treated as an
							// entity to serialize.
							body = ForEntity(callMethod, context, instance, resultParameter);
						}
					}
				}

				LabelTarget returnTarget = Expression.Label();
				var headers = new Dictionary<string, string>();

				// Access-Control-Allow-Origin
				if (!string.IsNullOrWhiteSpace(instance.AccessControl?.AllowedOrigin))
				{
					// The origin header is added first so an HttpResponseHeaderAttribute for the
					// same header can override or remove it.
					headers["Access-Control-Allow-Origin"] = instance.AccessControl.AllowedOrigin;
				}

				// HttpResponseHeaderAttribute
				GrabHeaders(Description.MethodOwner.GetCustomAttributes<HttpResponseHeaderAttribute>(), headers);
				GrabHeaders(Description.MethodInfo.GetCustomAttributes<HttpResponseHeaderAttribute>(), headers);

				// ApplyFilters places the filters outside the not-disposed check added below, so
				// they run before that check is made.
				var filters = FetchFilters(instance, context, returnTarget);

				body = SetHeaders(context, body, headers);

				// Parameter resolution, the call, headers and sending all happen only while the
				// response is not disposed.
				body = Expression.IfThen(CanProcessRequest(context), body);

				body = ApplyFilters(body, filters, returnTarget);

				var lambda = Expression.Lambda<Action<IHttpListenerContext>>(body, context);
				// Compiling happens once per handler instance and HTTP method, and the delegate is
				// reused for every request.
				return lambda.Compile();
			}

			public MethodCompiler(HandlerMethodDescription description)
			{
				Verify.Argument.IsNotNull(description, nameof(description));

				Description = description;
			}

			private HandlerMethodDescription Description { get; }

			public string HttpMethod => Description.HttpMethod;

			/// <summary>
			/// Returns null when a parameter cannot be resolved; exceptions from building the tree
			/// propagate to the handler constructor.
			/// </summary>
			public Action<IHttpListenerContext> GetHandler(HttpMethodRequestHandler instance)
			{
				Verify.Argument.IsNotNull(instance, nameof(instance));
				return TryCompile(instance);
			}

			#region TaskResultHandler

            /// <summary>
            /// Continuation for Task&lt;T&gt; results; it repeats the synchronous sending paths for
            /// the finished value, and every send error is swallowed.
            /// </summary>
            private class TaskResultHandler<T>
            {
                public TaskResultHandler(IHttpListenerContext context, IHttpHandlerServices services, HandlerMethodDescription methodDescription)
                {
                    Verify.Argument.IsNotNull(context, nameof(context));
                    Verify.Argument.IsNotNull(services, nameof(services));
                    Verify.Argument.IsNotNull(methodDescription, nameof(methodDescription));
                    Context = context;
                    Services = services;
                    MethodDescription = methodDescription;
                }

                [NotNull]
                private IHttpListenerContext Context { get; }

                [NotNull]
                private IHttpHandlerServices Services { get; }

                [NotNull]
                private HandlerMethodDescription MethodDescription { get; }

                /// <summary>
                /// Bound to this instance, so the continuation sees this request's context and
                /// services.
                /// </summary>
                public Action<Task<T>> HandleTaskResultAction => HandleTaskResult;

                public void HandleTaskResult(Task<T> task)
                {
	                // Complete? and result != null?
	                if (task.Status == TaskStatus.RanToCompletion)
	                {
		                var result = task.Result;

						// A null result of any type closes with 404 when the context allows
						// closing and the response is still open.
						if (result == null)
						{
							if (Context.CanCloseResponse && !Context.Response.IsDisposed)
							{
								try
								{
									Context.Response.CloseWithHttpStatusCode(HttpStatusCode.NotFound);
								}
								catch
								{
									// ignored
								}
							}
							return;
						}

						// The result's runtime type decides the path, so a Task<object> holding a
						// Stream is still streamed.
						var content = result as IContent;
						if (content != null)
						{
							try
							{
								content.Send(Context.Response);
							}
							catch
							{
								// ignored
							}
						}
						else
						{
							var stream = result as Stream;
							if (stream != null)
							{
								try
								{
									WebApi.SendStream(Context, stream, MethodDescription.SuccessStatusCode);
								}
								catch
								{
									// ignored
								}
								finally
								{
									// The stream is disposed whether or not sending succeeded.
									stream.Dispose();
								}
							}
							else
							{
								try
								{
									// Uses the services captured at compile time and the method's
									// success status and cache control.
									WebApi.SendResponse(Context, Services, result, MethodDescription.SuccessStatusCode, MethodDescription.CacheControl);
								}
								catch
								{
									// ignored
								}
							}
						}
	                }
	                else
	                {
						// A canceled task has no exception and falls to the last branch, which
						// answers 500.
						var taskException = task.Exception;
						if (taskException != null)
		                {
			                // HttpHandlerException?
			                if (taskException.InnerExceptions.Count == 1)
			                {
				                // Only a single inner HttpHandlerException sets the status and
				                // description, e.g. 404 with its message; several inner exceptions
				                // give 500.
				                var httpHandlerException = (taskException.InnerExceptions[0] as HttpHandlerException);
				                if (httpHandlerException != null)
				                {
					                if (!Context.Response.IsDisposed)
					                {
						                try
						                {
							                Context.Response.CloseWithHttpStatusCode(httpHandlerException.StatusCode, httpHandlerException.Message);
						                }
						                catch
						                {
							                // ignored
						                }
					                }
				                }
				                else
				                {
					                // internal server error
					                if (!Context.Response.IsDisposed)
					                {
						                try
						                {
							                Context.Response.CloseWithHttpStatusCode(HttpStatusCode.InternalServerError);
						                }
						                catch
						                {
							                // ignored
						                }
					                }
				                }
			                }
			                else
			                {
				                // internal server error
				                if (!Context.Response.IsDisposed)
				                {
					                try
					                {
						                Context.Response.CloseWithHttpStatusCode(HttpStatusCode.InternalServerError);
					                }
					                catch
					                {
						                // ignored
					                }
				                }
			                }
		                }
		                else
		                {
			                // internal server error
			                if (!Context.Response.IsDisposed)
			                {
				                try
				                {
					                Context.Response.CloseWithHttpStatusCode(HttpStatusCode.InternalServerError);
				                }
				                catch
				                {
					                // ignored
				                }
			                }

		                }
	                }
                }
	        }

	        /// <summary>
	        /// Continuation for plain Task results: there is no value to send, so success only
	        /// closes with the method's success status.
	        /// </summary>
	        private class TaskResultHandler
	        {
		        public TaskResultHandler(IHttpListenerContext context, HandlerMethodDescription methodDescription)
		        {
			        Verify.Argument.IsNotNull(context, nameof(context));
			        Verify.Argument.IsNotNull(methodDescription, nameof(methodDescription));
			        Context = context;
			        MethodDescription = methodDescription;
		        }

		        [NotNull]
		        private IHttpListenerContext Context { get; }

		        [NotNull]
		        private HandlerMethodDescription MethodDescription { get; }

		        public Action<Task> HandleTaskResultAction => HandleTaskResult;

		        public void HandleTaskResult(Task task)
		        {
			        // Complete? and result != null?
			        if (task.Status == TaskStatus.RanToCompletion)
			        {
				        if (Context.CanCloseResponse && !Context.Response.IsDisposed)
				        {
					        try
					        {
						        // E.g. a Task method marked HttpMethodHandler("POST",
						        // HttpStatusCode.Created) answers 201 once its task completes.
						        Context.Response.CloseWithHttpStatusCode(MethodDescription.SuccessStatusCode);
					        }
					        catch
					        {
						        // ignored
					        }
				        }
			        }
			        else
			        {
				        // Faults map as in the generic handler: a lone HttpHandlerException gives
				        // its status and message, anything else, including cancellation, gives
				        // 500.
				        var taskException = task.Exception;
				        if (taskException != null)
				        {
					        // HttpHandlerException?
					        if (taskException.InnerExceptions.Count == 1)
					        {
						        var httpHandlerException = (taskException.InnerExceptions[0] as HttpHandlerException);
						        if (httpHandlerException != null)
						        {
							        if (!Context.Response.IsDisposed)
							        {
								        try
								        {
									        Context.Response.CloseWithHttpStatusCode(httpHandlerException.StatusCode, httpHandlerException.Message);
								        }
								        catch
								        {
									        // ignored
								        }
							        }
						        }
						        else
						        {
							        // internal server error
							        if (!Context.Response.IsDisposed)
							        {
								        try
								        {
									        Context.Response.CloseWithHttpStatusCode(HttpStatusCode.InternalServerError);
								        }
								        catch
								        {
									        // ignored
								        }
							        }
						        }
					        }
					        else
					        {
						        // internal server error
						        if (!Context.Response.IsDisposed)
						        {
							        try
							        {
								        Context.Response.CloseWithHttpStatusCode(HttpStatusCode.InternalServerError);
							        }
							        catch
							        {
								        // ignored
							        }
						        }
					        }
				        }
				        else
				        {
					        // internal server error
					        if (!Context.Response.IsDisposed)
					        {
						        try
						        {
							        Context.Response.CloseWithHttpStatusCode(HttpStatusCode.InternalServerError);
						        }
						        catch
						        {
							        // ignored
						        }
					        }

				        }
			        }
		        }
	        }

	        #endregion

		}

		#endregion
	}
}
