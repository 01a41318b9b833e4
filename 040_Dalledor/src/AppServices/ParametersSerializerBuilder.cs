using Dalledor.Storage;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Dalledor.AppServices
{
	/// <summary>
	/// Provides methods for creating enhanced parameter serializers.
	/// </summary>
	public static class ParametersSerializerBuilder
	{
		#region public static methods

		/// <summary>
		/// Builds a custom <see cref="IParametersSerializer{T}"/> for
		/// the <typeparamref name="T"/> parameter class/struct (assuming that
		/// <typeparamref name="T"/> has the public default constructor and
		/// non-required public read/write properties with default values defined
		/// either by some <c>static readonly TConfig Defaults</c> property or
		/// by optional serializer build context modifier.
		/// </summary>
		public static IParametersSerializer<T> BuildFor<T>(Action<IContext<T>> contextModifier = null)
		{
			// The modifier runs before parameters are resolved, so overrides it registers are
			// picked up by ResolveParameters; registering later would have no effect.
			Context<T> context = new Context<T>();
			contextModifier?.Invoke(context);
			context.ResolveParameters();
			return new ParametersSerializerImpl<T>(context.BuildLoadMethod(), context.BuildSaveMethod());
		}

		/// <summary>
		/// Builds a custom <see cref="IParametersSerializer{T}"/> for
		/// the <typeparamref name="T"/> parameter class/struct (assuming that
		/// <typeparamref name="T"/> has the public default constructor and
		/// non-required public read/write properties with default values defined
		/// either by some <c><typeparamref name="T"/> defaults</c> parameter or
		/// by optional serializer build context modifier.
		/// </summary>
		public static IParametersSerializer<T> BuildFor<T>(T defaults, Action<IContext<T>> contextModifier = null)
		{
			// Defaults are assigned after the modifier runs, so the explicit argument always wins
			// over anything the modifier sets; a null argument falls back to the static
			// Defaults/Default property.
			Context<T> context = new Context<T>();
			contextModifier?.Invoke(context);
			context.Defaults = defaults;
			context.ResolveParameters();
			return new ParametersSerializerImpl<T>(context.BuildLoadMethod(), context.BuildSaveMethod());
		}

		#endregion


		#region public interface IContext<T>

		/// <summary>
		/// Defines a common interface of <see cref="ParametersSerializerBuilder"/>
		/// context used while building a custom <see cref="IParametersSerializer{T}"/>
		/// for a <typeparamref name="T"/> parameter class/struct.
		/// </summary>
		public interface IContext<T>
		{
			/// <summary>
			/// Overrides serialization logic for a given
			/// <paramref name="property"/> of a <typeparamref name="T"/>
			/// parameter class/struct.
			/// </summary>
			/// <typeparam name="V">The type of <paramref name="property"/>.</typeparam>
			/// <param name="property">The expression that denotes
			/// <see cref="PropertyInfo"/> to be overridden.</param>
			/// <param name="load">The custom <see cref="IParametersSerializer{T}.Load(IObjectStorageReader)"/> method.</param>
			/// <param name="save">The custom <see cref="IParametersSerializer{T}.Save(T, IObjectStorageWriter)"/> method.</param>
			void Override<V>(Expression<Func<T, V>> property,
				Func<IObjectStorageReader, V> load, Action<IObjectStorageWriter, V> save);
		}

		#endregion


		#region private static class Methods

		/// <summary>
		/// Provides static methods used to build serializer.
		/// </summary>
		private static class Methods
		{
			// ObjectStorageReaderExtensions.TryReadParameter<T>(IObjectStorageReader reader, string name, string attribute, out T value)

			private static MethodInfo FindGenericTryReadParameterMethod()
			{
				// Here we are searching for the generic TryReadParameter<T> method:
				// TryReadParameter<T>(this IObjectStorageReader reader, string name, string attribute, out T value)
				foreach (var m in typeof(ObjectStorageReaderExtensions).GetMethods(BindingFlags.Static | BindingFlags.Public))
				{
					// Only open generic definitions qualify, so MakeGenericMethod can later close
					// them over each parameter type.
					if (m.IsGenericMethodDefinition)
					{
						// must return the generic parameter
						// must have method name = TryReadParameter
						if (m.ReturnType.IsGenericParameter && m.Name == nameof(ObjectStorageReaderExtensions.TryReadParameter))
						{
							// must have exactly 4 parameters:
							// (reader: IObjectStorageReader, name: string, attribute: string, out value: T)
							var p = m.GetParameters();
							// The exact shape is matched because other TryReadParameter overloads
							// may share the name; the first match wins.
							if (p.Length == 4
								&& p[0].ParameterType == typeof(IObjectStorageReader)
								&& p[1].ParameterType == typeof(string)
								&& p[2].ParameterType == typeof(string)
								&& p[3].ParameterType.IsGenericParameter)
							{
								return m;
							}
						}
					}
				}

				// Thrown from a static initializer, so it surfaces as a
				// TypeInitializationException on first use of Methods.
				throw new NotSupportedException("Failed to find 'ObjectStorageReaderExtensions.TryReadParameter<T>(IObjectStorageReader reader, string name, string attribute, out T value)' method");
			}

			// IObjectStorageWriter.WriteParameter<T>(string name, string attribute, T value)

			private static MethodInfo FindGenericWriteParameterMethod()
			{
				// Here we are searching for the generic WriteParameter<T> method:
				// WriteParameter<T>(string name, string attribute, T value)
				foreach (var m in typeof(IObjectStorageWriter).GetMethods(BindingFlags.Instance | BindingFlags.Public))
				{
					if (m.IsGenericMethodDefinition)
					{
						// must have method name = WriteParameter
						if (m.Name == nameof(IObjectStorageWriter.WriteParameter))
						{
							// must have exactly 3 parameters:
							// (name: string, attribute: string, value: T)
							var p = m.GetParameters();
							// The first generic WriteParameter with (string, string, T) is taken;
							// non-generic overloads are skipped above.
							if (p.Length == 3
								&& p[0].ParameterType == typeof(string)
								&& p[1].ParameterType == typeof(string)
								&& p[2].ParameterType.IsGenericParameter)
							{
								return m;
							}
						}
					}
				}

				throw new NotSupportedException("Failed to find 'IObjectStorageWriter.WriteParameter<T>()' method");
			}

			/// <summary>
			/// Resolved once per process and shared by every built serializer.
			/// </summary>
			public static readonly MethodInfo GenericRead = FindGenericTryReadParameterMethod();
			public static readonly MethodInfo GenericWrite = FindGenericWriteParameterMethod();
		}

		#endregion


		#region private sealed class ParameterOverride

		/// <summary>
		/// Represents an overriden parameter loader.
		/// </summary>
		private sealed class ParameterOverride
		{
			public ParameterOverride(Delegate load, Delegate save)
			{
				Save = save;
				Load = load;
			}

			public Delegate Load { get; }

			public Delegate Save { get; }
		}

		#endregion


		#region private sealed class ParameterDescriptor

		/// <summary>
		/// Represents an individual parameter.
		/// </summary>
		private sealed class ParameterDescriptor
		{
			public ParameterDescriptor(string parameterName, ParameterInfo parameter,
				PropertyInfo property, object defaultValue, Delegate load = null, Delegate save = null)
			{
				ParameterName = parameterName;
				Parameter = parameter;
				Property = property;
				DefaultValue = defaultValue;
				Save = save;
				Load = load;
			}

			public string ParameterName { get; }

			public ParameterInfo Parameter { get; }

			public PropertyInfo Property { get; }

			public object DefaultValue { get; }

			public Delegate Load { get; }

			public Delegate Save { get; }
		}

		#endregion


		#region private sealed class Context<T>

		/// <summary>
		/// The context used in the process of building
		/// a custom parameter serializer.
		/// </summary>
		private sealed class Context<T> : IContext<T>
		{
			#region private static methods

			/// <summary>
			/// Load constructs T through this constructor, so exactly one public constructor is
			/// required; none or several throw.
			/// </summary>
			private static ConstructorInfo GetConstructor()
			{
				var constructors = ParametersType.GetConstructors(BindingFlags.Public | BindingFlags.Instance);
				if (constructors == null || constructors.Length == 0)
				{
					throw new NotSupportedException(ParametersType.Name + ": public constructor is required.");
				}

				if (constructors.Length != 1)
				{
					throw new NotSupportedException(ParametersType.Name + ": single constructor is required.");
				}

				return constructors[0];
			}

			private static PropertyInfo TryFindRelatedProperty(
				ParameterInfo parameter, PropertyInfo[] properties)
			{
				if (properties != null)
				{
					for (int i = 0; i < properties.Length; i++)
					{
						var property = properties[i];
						// A property matches a constructor parameter only when types are equal and
						// names agree case-insensitively, e.g. parameter "timeout" binds to
						// property "Timeout".
						if ((parameter.ParameterType == property.PropertyType)
							&& StringComparer.OrdinalIgnoreCase.Equals(parameter.Name, property.Name))
						{
							return property;
						}
					}
				}

				return null;
			}

			private static object GetDefaults()
			{
				// Only a static property typed exactly as T and named "Defaults" or "Default"
				// counts; the first such one is used.
				var properties = ParametersType.GetProperties(BindingFlags.Public | BindingFlags.Static);
				if (properties != null)
				{
					for (int i = 0; i < properties.Length; i++)
					{
						// must be of type T and be named Default
						if ((properties[i].PropertyType == ParametersType)
							&& (properties[i].Name == "Defaults" || properties[i].Name == "Default"))
						{
							object value = properties[i].GetValue(null);
							if (value == null)
							{
								// A null defaults instance would make every per-property default
								// lookup fail, so it is rejected here.
								throw new NotSupportedException(ParametersType.Name + ": default value property returned null.");
							}

							return value;
						}
					}
				}

				throw new NotSupportedException(ParametersType.Name + ": unable to find default values.");
			}

			private static string ExtractPropertyName<V>(Expression<Func<T, V>> property)
			{
				// Assumes the lambda body is a plain member access such as x => x.Name; any other
				// shape throws InvalidCastException.
				return ((MemberExpression)property.Body).Member.Name;
			}

			#endregion


			#region public methods

			public void Override<V>(Expression<Func<T, V>> property,
				Func<IObjectStorageReader, V> load, Action<IObjectStorageWriter, V> save)
			{
				// doing some primitive validation
				Verify.Argument.IsNotNull(property, nameof(property));
				Verify.Argument.IsNotNull(load, nameof(load));
				Verify.Argument.IsNotNull(save, nameof(save));

				// fetch property name
				string propertyName = ExtractPropertyName(property);

				// preparing the list of overrides
				if (_overrides == null)
				{
					// Keyed by property name; registering the same property again replaces the
					// earlier override.
					_overrides = new Dictionary<string, ParameterOverride>
					{
						{ propertyName, new ParameterOverride(load, save) }
					};
				}
				else
				{
					_overrides[propertyName] = new ParameterOverride(load, save);
				}
			}

			/// <summary>
			/// Builds the function compatible with <see cref="IParametersSerializer{T}.Load(IObjectStorageReader)"/>.
			/// </summary>
			public Func<IObjectStorageReader, T> BuildLoadMethod()
			{
				// ResolveParameters must run first; it sets Constructor and fills the parameter
				// list.
				if (Constructor == null)
				{
					throw new InvalidOperationException();
				}

				// build parameter initializers
				var statements = new List<Expression>();
				var reader = Expression.Parameter(typeof(IObjectStorageReader), "reader");
				// Every parameter is read and written under the same attribute name "Value".
				var nullAttribute = Expression.Constant("Value");
				for (int i = 0; i < _parameters.Count; i++)
				{
					var p = _parameters[i];
					// no borrowed loader -> use default
					if (p.Load == null)
					{
						// generate code:
						//   reader.TryReadParameter<T>("PROPNAME", "Value", out T value)
						var generic = Methods.GenericRead.MakeGenericMethod(p.Parameter.ParameterType);
						// The default value is passed where TryReadParameter takes its out
						// argument, so a missing entry yields the value from the defaults object
						// in constructor-argument order.
						statements.Add(Expression.Call(null, generic, reader,
							Expression.Constant(p.ParameterName), nullAttribute, Expression.Constant(p.DefaultValue)));
					}
					// there is a look-a-like method -> use it
					else
					{
						// generate code:
						//   Load(reader)
						statements.Add(p.Load.Target == null
							? Expression.Call(p.Load.Method, reader)
							: Expression.Call(Expression.Constant(p.Load.Target), p.Load.Method, reader));
					}
				}

				// build object constructor
				return Expression.Lambda<Func<IObjectStorageReader, T>>(
					Expression.New(Constructor, statements), reader).Compile();
			}

			/// <summary>
			/// Builds the function compatible with <see cref="IParametersSerializer{T}.Save(T, IObjectStorageWriter)"/>.
			/// </summary>
			public Action<T, IObjectStorageWriter> BuildSaveMethod()
			{
				// build parameter initializers
				var statements = new List<Expression>();
				// Statements are emitted in constructor-parameter order, so save order matches
				// load order.
				var parameters = Expression.Parameter(ParametersType, "parameters");
				var writer = Expression.Parameter(typeof(IObjectStorageWriter), "writer");
				var nullAttribute = Expression.Constant("Value");
				for (int i = 0; i < _parameters.Count; i++)
				{
					var p = _parameters[i];
					// no borrowed serializer -> use default
					if (p.Save == null)
					{
						// generate code:
						//   writer.WriteParameter<T>("PROPNAME", "Value", parameters.PropertyName)
						var generic = Methods.GenericWrite.MakeGenericMethod(p.Property.PropertyType);
						statements.Add(Expression.Call(writer, generic,
							Expression.Constant(p.ParameterName), nullAttribute, Expression.Property(parameters, p.Property)));
					}
					// there is a look-a-like method -> use it
					else if (p.Save.Target == null)
					{
						// generate code:
						//   Save(writer, parameters.PropertyName)
						statements.Add(Expression.Call(p.Save.Method, writer, Expression.Property(parameters, p.Property)));
					}
					// there is a look-a-like instance method -> use it
					else
					{
						// generate code:
						//   Save(writer, parameters.PropertyName)
						statements.Add(Expression.Call(Expression.Constant(p.Save.Target), p.Save.Method, writer, Expression.Property(parameters, p.Property)));
					}
				}

				// build serialization method
				return Expression.Lambda<Action<T, IObjectStorageWriter>>(
					Expression.Block(statements), parameters, writer).Compile();
			}

			#endregion


			#region public properties

			public object Defaults { get; set; }

			#endregion


			#region private properties

			private static Type ParametersType { get; } = typeof(T);

			private ConstructorInfo Constructor { get; set; }

			#endregion


			#region public methods

			/// <summary>
			/// Resolves <see cref="ParameterInfo"/> of each
			/// constructor argument with appropriate default
			/// value and loaders if any.
			/// </summary>
			public void ResolveParameters()
			{
				// Order matters: the constructor must be known before its parameters are matched
				// and defaults read.
				this.Constructor = GetConstructor();

				// An explicit Defaults value is preferred; otherwise the static property lookup
				// may throw.
				object defaults = Defaults ?? GetDefaults();
				var parameters = Constructor.GetParameters();
				var properties = ParametersType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
				for (int i = 0; i < parameters.Length; i++)
				{
					var parameter = parameters[i];

					// try to find related property
					var property = TryFindRelatedProperty(parameters[i], properties);
					if (property == null)
					{
						// Every constructor argument must map to a property, otherwise no round
						// trip is possible.
						throw new NotSupportedException(ParametersType.Name + ": unable to resolve '" + parameter.Name + "' constructor parameter.");
					}

					Delegate load = null;
					Delegate save = null;
					// check for overriden serializers
					if (_overrides != null && _overrides.TryGetValue(property.Name, out ParameterOverride poverride))
					{
						load = poverride.Load;
						save = poverride.Save;
					}

					// Each default is read from the defaults object now, so later changes to that
					// object do not affect the serializer.
					this._parameters.Add(new ParameterDescriptor(property.Name, parameter, property, property.GetValue(defaults), load, save));
				}
			}

			#endregion


			#region private fields

			private readonly List<ParameterDescriptor> _parameters = new List<ParameterDescriptor>();
			private Dictionary<string, ParameterOverride> _overrides;

			#endregion
		}

		#endregion


		#region private sealed class ParametersSerializerImpl<T>

		private sealed class ParametersSerializerImpl<T> : IParametersSerializer<T>
		{
			public ParametersSerializerImpl(Func<IObjectStorageReader, T> load, Action<T, IObjectStorageWriter> save)
			{
				_load = load;
				_save = save;
			}

			public T Load(IObjectStorageReader reader)
			{
				// Only the reader is checked; parameters passed to Save are handed to the compiled
				// method as is.
				Verify.Argument.IsNotNull(reader, nameof(reader));
				return _load(reader);
			}

			public void Save(T parameters, IObjectStorageWriter writer)
			{
				Verify.Argument.IsNotNull(writer, nameof(writer));
				_save(parameters, writer);
			}

			private readonly Func<IObjectStorageReader, T> _load;
			private readonly Action<T, IObjectStorageWriter> _save;
		}

		#endregion
	}
}
