/*
 * Declares the attributes, descriptions and parameter resolvers that let HttpMethodRequestHandler
 * bind HTTP requests to the methods of a derived class. Attributes on that class mark methods per
 * HTTP method, add response headers and filters, and choose where each argument is read from.
 * HandlerMethodDescription bundles what the compiler needs about one method, and the resolution
 * targets let resolvers treat parameters and properties alike. The query string and header
 * resolver turns a named string value into a typed expression through the shared value parsers.
 * The complex type resolver builds objects by sending each constructor argument back through the
 * root resolver.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Net;
using Dalledor.Framework;
using Dalledor.Http.Content;

namespace Dalledor.Http
{
	public partial class HttpMethodRequestHandler
	{
		/// <summary>
		/// Handler methods throw this to end a request with a chosen status; the compiled handler
		/// and the task continuations catch it and close the response with StatusCode, using
		/// Message as the status description.
		/// </summary>
		[Serializable]
		protected class HttpHandlerException : Exception
		{
			/// <summary>
			/// The exception message is the status code's default description, so the client still
			/// gets a description when none is given.
			/// </summary>
			public HttpHandlerException(HttpStatusCode statusCode)
				: base(statusCode.GetDefaultDescription())
			{
				StatusCode = statusCode;
			}

			public HttpHandlerException(HttpStatusCode statusCode, string description)
				: base(description)
			{
				StatusCode = statusCode;
			}

			public HttpStatusCode StatusCode { get; }

			#region serializable

			/// <summary>
			/// Restores StatusCode from the integer stored under the "StatusCode" key;
			/// GetObjectData must write the same key or reading it back here throws.
			/// </summary>
			protected HttpHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
			{
				StatusCode = (HttpStatusCode)info.GetInt32("StatusCode");
			}

			public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			{
				base.GetObjectData(info, context);
				// Stored as a plain int and cast back to HttpStatusCode by the serialization
				// constructor.
				info.AddValue("StatusCode", (int)StatusCode);
			}

			#endregion
		}

		/// <summary>
		/// Immutable bundle built once per handler method by CreateMethodDescription; the compiled
		/// code embeds it as a constant, and the task result handlers read its success status and
		/// cache control.
		/// </summary>
		private sealed class HandlerMethodDescription
		{
			public HandlerMethodDescription(Type methodOwner, MethodInfo methodInfo, Type[] filterTypes,
				string httpMethod, HttpStatusCode successStatusCode, CacheControl cacheControl)
			{
				MethodOwner = methodOwner;
				MethodInfo = methodInfo;
				FilterTypes = filterTypes;
				HttpMethod = httpMethod;
				SuccessStatusCode = successStatusCode;
				CacheControl = cacheControl;
			}

			public Type MethodOwner { get; }

			public MethodInfo MethodInfo { get; }

			public Type[] FilterTypes { get; }

			public string HttpMethod { get; }

			public CacheControl CacheControl { get; }

			public HttpStatusCode SuccessStatusCode { get; }
		}

		/// <summary>
		/// Implemented by MethodCompiler; GetHandler compiles a delegate bound to one handler
		/// instance and returns null when some parameter of the method cannot be resolved.
		/// </summary>
		private interface IHandlerProvider
		{
			string HttpMethod { get; }

			Action<IHttpListenerContext> GetHandler(HttpMethodRequestHandler instance);
		}

		#region HttpMethodHandlerAttribute

		/// <summary>
		/// Multiple uses let one method serve several HTTP methods, e.g. GET and HEAD, each
		/// compiled into its own delegate; a null or whitespace method name is rejected in the
		/// constructor.
		/// </summary>
		[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
		protected sealed class HttpMethodHandlerAttribute : Attribute
		{
			public HttpMethodHandlerAttribute(string httpMethod, HttpStatusCode successStatusCode = HttpStatusCode.OK)
			{
				Verify.Argument.IsNeitherNullNorWhitespace(httpMethod, nameof(httpMethod));

				HttpMethod = httpMethod;
				SuccessStatusCode = successStatusCode;
			}

			public string HttpMethod { get; }

			public HttpStatusCode SuccessStatusCode { get; }
		}

		#endregion

		#region SuppressDefaultOptionsHandlerAttribute

		/// <summary>
		/// When found on the class or a base class, HandlersProvider does not register
		/// HandleOptionsDefault as the OPTIONS handler.
		/// </summary>
		[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
		protected class SuppressDefaultOptionsHandlerAttribute : Attribute
		{
		}

		#endregion

		#region HttpResponseHeaderAttribute

		/// <summary>
		/// Headers from the class are applied first and those on the method after, so a method can
		/// replace a class header or, with a null value, remove it.
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
		protected class HttpResponseHeaderAttribute : Attribute
		{
			public HttpResponseHeaderAttribute(string header, string value)
			{
				Verify.Argument.IsNeitherNullNorWhitespace(header, nameof(header));

				Header = header;
				Value = value;
			}

			public string Header { get; }

			public string Value { get; }
		}

		#endregion

		#region HttpFilterAttribute

		/// <summary>
		/// The IHttpRequestFilter check runs when the attribute is constructed, which happens when
		/// reflection reads the attribute.
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
		protected sealed class HttpFilterAttribute : Attribute
		{
			public HttpFilterAttribute(Type filterType)
			{
				Verify.Argument.IsNotNull(filterType, nameof(filterType));
				Verify.Argument.IsTrue(typeof(IHttpRequestFilter).IsAssignableFrom(filterType), nameof(filterType), "filterType must support IHttpRequestFilter");

				FilterType = filterType;
			}

			public Type FilterType { get; }
		}

		#endregion

		#region ValueSource & ValueSourceAttribute

		/// <summary>
		/// QueryString is assumed when a parameter carries no ValueSourceAttribute.
		/// </summary>
		protected enum ValueSource
		{
			QueryString,
			Headers,
			Body
		}

		/// <summary>
		/// ParameterName overrides the lookup key, e.g. [ValueSource(ValueSource.Headers,
		/// "X-Request-Id")] string requestId reads that header instead of a key named "requestId".
		/// </summary>
		[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
		protected sealed class ValueSourceAttribute : Attribute
		{
			public ValueSourceAttribute(ValueSource valueSource, string parameterName = null)
			{
				ValueSource = valueSource;
				ParameterName = parameterName;
			}

			public ValueSource ValueSource { get; }

			[CanBeNull]
			public string ParameterName { get; }
		}

		#endregion

		#region IResolutionTarget

		/// <summary>
		/// Lets resolvers read name, type and attributes in the same way whether the value is bound
		/// to a method parameter or to a property.
		/// </summary>
		private interface IResolutionTarget
		{
			string Name { get; }

			Type Type { get; }

			ICustomAttributeProvider AttributeProvider { get; }
		}

		private class ParameterResolutionTarget : IResolutionTarget
		{
			public ParameterResolutionTarget(ParameterInfo parameterInfo)
			{
				Verify.Argument.IsNotNull(parameterInfo, nameof(parameterInfo));

				ParameterInfo = parameterInfo;
			}

			public ParameterInfo ParameterInfo { get; }

			public string Name => ParameterInfo.Name;

			public Type Type => ParameterInfo.ParameterType;

			public ICustomAttributeProvider AttributeProvider => ParameterInfo;
		}

		private class PropertyResolutionTarget : IResolutionTarget
		{
			public PropertyResolutionTarget(PropertyInfo propertyInfo)
			{
				Verify.Argument.IsNotNull(propertyInfo, nameof(propertyInfo));

				PropertyInfo = propertyInfo;
			}

			public PropertyInfo PropertyInfo { get; }

			public string Name => PropertyInfo.Name;

			public Type Type => PropertyInfo.PropertyType;

			public ICustomAttributeProvider AttributeProvider => PropertyInfo;
		}

		#endregion

		private class QueryStringOrHeaderParameterResolver : IParameterResolver
		{
			/// <summary>
			/// Resolved once per process: the string-keyed indexer of NameValueCollection, used to
			/// build collection[name] expressions.
			/// </summary>
			private static PropertyInfo NameValueCollectionItemProperty { get; } = GetParameterProperty();

			/// <summary>
			/// Picks the string-returning indexer whose single index is a string, which passes over
			/// the int-indexed overload; throws ApplicationException if no such indexer exists.
			/// </summary>
			private static PropertyInfo GetParameterProperty()
			{
				foreach (var property in typeof(NameValueCollection).GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.PropertyType != typeof(string))
						continue;
					var parameters = property.GetIndexParameters();
					if ((parameters == null) || (parameters.Length != 1) || (parameters[0].ParameterType != typeof(string)))
						continue;
					return property;
				}
				throw new ApplicationException();
			}

			private static ValueSource GetValueSource(IResolutionTarget ResolutionTarget)
			{
				var valueSourceAttributes = ResolutionTarget.AttributeProvider.GetCustomAttributes(typeof(ValueSourceAttribute), inherit: true);
				// With no attribute the source is QueryString; AllowMultiple is false, so more
				// than one attribute cannot occur.
				return (valueSourceAttributes != null && valueSourceAttributes.Length == 1)
					? ((ValueSourceAttribute)valueSourceAttributes[0]).ValueSource
					: ValueSource.QueryString;
			}

			/// <summary>
			/// Body is not served here: it throws InvalidOperationException instead of returning
			/// null, so the exception propagates out of parameter resolution rather than letting
			/// the next resolver try.
			/// </summary>
			private static Expression GetNameValueCollection(Expression request, IResolutionTarget resolutionTarget)
			{
				var valueSource = GetValueSource(resolutionTarget);
				switch (valueSource)
				{
					case ValueSource.QueryString:
						return PropertyOf<IHttpListenerRequest>(request, "QueryString");
					case ValueSource.Headers:
						return PropertyOf<IHttpListenerRequest>(request, "Headers");
					default:
						throw new InvalidOperationException(string.Format("Unsupported value source for this parameter: {0}", valueSource));
				}
			}

			/// <summary>
			/// Builds context.Request.QueryString[name] or context.Request.Headers[name]; at
			/// request time a missing key yields null, which each parser maps to its default.
			/// </summary>
			private Expression QueryStringValue(Expression httpListenerContext, IResolutionTarget resolutionTarget)
			{
				var queryString = GetNameValueCollection(PropertyOf<IHttpListenerContext>(httpListenerContext, "Request"), resolutionTarget);
				var parameterName = GetParameterName(resolutionTarget);
				return Expression.Property(queryString, NameValueCollectionItemProperty, new Expression[] { Expression.Constant(parameterName) });
			}

			/// <summary>
			/// Returns null when no value parser handles the target type, so the composite resolver
			/// moves on to the complex type resolver.
			/// </summary>
			public Expression TryResolve(ParameterResolutionContext context)
			{
				Verify.Argument.IsNotNull(context, nameof(context));

				var queryStringValue = QueryStringValue(context.HttpListenerContext, context.ResolutionTarget);
				return TryConvert(context, queryStringValue, context.ResolutionTarget.Type);
			}

			/// <summary>
			/// The first parser that accepts the type wins; each parser accepts only its exact type
			/// or that type's nullable form.
			/// </summary>
			private Expression TryConvert(ParameterResolutionContext context, Expression stringValue, Type targetType)
			{
				var defaultValue = GetDefaultValue(context);
				foreach (var parser in ValueParsers)
				{
					var expression = parser.TryParse(targetType, stringValue, defaultValue);
					if (expression != null)
						return expression;
				}
				return null;
			}

			/// <summary>
			/// Virtual so a subclass can map names differently; by default a parameter named
			/// pageSize reads the key "pageSize" unless the attribute names another key.
			/// </summary>
			protected virtual string GetParameterName(IResolutionTarget resolutionTarget)
			{
				var valueSourceAttributes = resolutionTarget.AttributeProvider.GetCustomAttributes(typeof(ValueSourceAttribute), inherit: true);
				if (valueSourceAttributes != null && valueSourceAttributes.Length == 1)
				{
					var valueSourceAttrib = (ValueSourceAttribute)valueSourceAttributes[0];
					if (valueSourceAttrib.ParameterName != null)
					{
						return valueSourceAttrib.ParameterName;
					}
				}
				return resolutionTarget.Name;
			}

			/// <summary>
			/// Null here means the parser should use its own default. A DefaultValueAttribute wins
			/// over a C# optional value; e.g. [DefaultValue(10)] on a long parameter converts the
			/// int 10 to 10L, while [DefaultValue("abc")] on an int fails conversion and falls back
			/// to the parser default 0.
			/// </summary>
			protected virtual Expression GetDefaultValue(ParameterResolutionContext context)
			{
				var defaultValue = context.ResolutionTarget.AttributeProvider.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), inherit: true)
					.Cast<System.ComponentModel.DefaultValueAttribute>().FirstOrDefault();
				if (defaultValue != null)
				{
					var defaultValueObj = defaultValue.Value;
					if (defaultValueObj == null)
						return null;

					var targetType = context.ResolutionTarget.Type;
					if (defaultValueObj.GetType() != targetType)
					{
						try
						{
							defaultValueObj = System.Convert.ChangeType(defaultValueObj, targetType);
						}
						catch
						{
							return null;
						}
					}

					return Expression.Constant(defaultValueObj, targetType);
				}

				// Without the attribute, a C# optional parameter's default is used, e.g. int page
				// = 1 yields 1 when the query value is missing or does not parse.
				var parameterInfo = (context.ResolutionTarget as ParameterResolutionTarget)?.ParameterInfo;
				return ((parameterInfo != null) && parameterInfo.HasDefaultValue) ? Expression.Constant(parameterInfo.DefaultValue, context.ResolutionTarget.Type) : null;
			}
		}

		// This gets used for handling custom user types in a request string. This will recursivly descend types (IE it will break a complex type 
		// down into its basic types and construct instances of them) so they can be used in our endpoints. The more complex our types get the
		// more difficult this becomes...
		private class ComplexTypeParameterResolver : IParameterResolver
		{
			// Lets us grab the largest delcared constructor for this type.
			private static ConstructorInfo TryPickConstructor(Type type)
			{
				// Only public instance constructors count; a type with none, such as an interface,
				// yields null and the resolver gives up on it.
				ConstructorInfo ctorInfo = null;
				var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
				foreach (var ctor in ctors)
				{
					if (ctor.GetParameters().Any(p => p.ParameterType == type))
						continue;

					if (ctorInfo == null)
					{
						ctorInfo = ctor;
						continue;
					}

					// The comparison is strictly greater, so among constructors with equal
					// parameter counts the one reflection returned first is kept.
					if (ctor.GetParameters().Length > ctorInfo.GetParameters().Length)
					{
						ctorInfo = ctor;
					}
				}
				return ctorInfo;
			}

			/// <summary>
			/// E.g. a parameter of type Paging with constructor Paging(int page, int size) becomes
			/// new Paging(parsed QueryString["page"], parsed QueryString["size"]); if any argument
			/// cannot be resolved the whole parameter resolves to null.
			/// </summary>
			public Expression TryResolve(ParameterResolutionContext context)
			{
				Verify.Argument.IsNotNull(context, nameof(context));

				var ctorInfo = TryPickConstructor(context.ResolutionTarget.Type);
				if (ctorInfo == null)
				{
					return null;
				}

				var parameters = ctorInfo.GetParameters();
				Expression[] arguments = new Expression[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					// The nested context keeps the original handler and listener context
					// expression, so nested arguments read from the same request.
					var resolutionContext = new ParameterResolutionContext(context.RootParameterResolver, new ParameterResolutionTarget(parameters[i]), context.HttpHandler, context.HttpListenerContext);
					// Constructor arguments go back through the root resolver, so nested types
					// recurse. Constructors that take their own type are never picked.
					var resolvedExpression = context.RootParameterResolver.TryResolve(resolutionContext);
					if (resolvedExpression == null)
						return null;
					arguments[i] = resolvedExpression;
				}

				return Expression.New(ctorInfo, arguments);
			}
		}
	}
}
