using System;
using System.Threading;
using Dalledor.Framework;

namespace Dalledor.AppServices
{
	/// <summary>
	/// Provides a set of <see langword="static" /> methods for creating
	/// instances of <see cref="ParametersSource{TParameters}" /> class.
	/// </summary>
	public static class ParametersSource
	{
		/// <summary>
		/// Creates the <see cref="ParametersSource{TParameters}" /> instance
		/// with initial <paramref name="parameters" /> values. Once the default
		/// parameter values are not explicitly set, the <paramref name="parameters" />
		/// values will be used as defaults instead.
		/// </summary>
		/// <param name="parameters">The initial parameter values.</param>
		/// <returns>An instance of <see cref="ParametersSource{TParameters}" /> class.</returns>
		public static IParametersSource<T> Create<T>(T parameters) where T : class
		{
			return new ParametersSource<T>(parameters);
		}

		/// <summary>
		/// Creates the <see cref="ParametersSource{TParameters}" /> instance
		/// with initial <paramref name="parameters" /> and <paramref name="defaults" />
		/// values.
		/// </summary>
		/// <param name="parameters">The initial parameter values.</param>
		/// <param name="defaults">The parameter default values to be used
		/// by the parameter source if asked.</param>
		/// <returns>An instance of <see cref="ParametersSource{TParameters}" /> class.</returns>
		public static IParametersSource<T> Create<T>(T parameters, T defaults) where T : class
		{
			return new ParametersSource<T>(parameters, defaults);
		}		
	}

	/// <summary>
	/// The normal implementation of <see cref="IParametersSource{TParameters}" />
	/// interface suitable for the most cases.
	/// </summary>
	/// <typeparam name="T">The type of the parameter object.</typeparam>
	public class ParametersSource<T> : IParametersSource<T>
		where T : class
	{
		#region events

		/// <summary>
		/// Subscribing to this event you may listen to every moment
		/// the parameter values source gets changed.
		/// </summary>
		/// <remarks>Event is not raised in case of <see cref="Parameters"/>
		/// property value replacement with if the replacement value is equal
		/// to the previous one.</remarks>
		public event EventHandler ParametersChanged;

		/// <summary>
		/// Raises the <see cref="ParametersChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnParametersChanged(EventArgs e)
		{
			ParametersChanged?.Invoke(this, e);
		}

		#endregion


		#region constructors

		public ParametersSource(T parameters)
		{
			Verify.Argument.IsNotNull(parameters, nameof(parameters));

			_parameters = parameters;
			// With no explicit defaults, the initial parameters object doubles as the defaults.
			Defaults = parameters;
		}

		public ParametersSource(T parameters, T defaults)
		{
			Verify.Argument.IsNotNull(parameters, nameof(parameters));
			Verify.Argument.IsNotNull(defaults, nameof(defaults));

			_parameters = parameters;
			Defaults = defaults;
		}

		#endregion


		#region public properties

		/// <summary> Gets the parameter default values. </summary>
		[NotNull]
		public T Defaults { get; }

		/// <summary>
		/// Gets or sets the parameter values. Once this property value
		/// is set to a new value, the <see cref="ParametersChanged"/> event
		/// is raised, if previous value is not equal to the new one.
		/// </summary>
		[NotNull]
		public T Parameters
		{
			get { return _parameters; }
			set
			{
				Verify.Argument.IsNotNull(value, nameof(value));
				// Reference comparison for a class T, so an equal but distinct instance still
				// raises the event.
				if (_parameters != value)
				{
					_parameters = value;
					OnParametersChanged(EventArgs.Empty);
				}
			}
		}

		#endregion


		#region private fields

		private T _parameters;

		#endregion
	}

	/// <summary>
	/// Provides a set of <see langword="static" /> extension methods for the
	/// <see cref="IParametersSource{TParameters}" /> interface.
	/// </summary>
	public static class ParametersSourceExtensions
	{
		/// <summary>
		/// Returns the parameter value read-only source for a given <paramref name="parametersSource" />.
		/// </summary>
		/// <param name="parametersSource">The parameters source.</param>
		/// <returns>An instance of <see cref="IParametersProvider{TParameters}" /> interface.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="parametersSource" /> is a <see langword="null" /> reference.</exception>
		public static IParametersProvider<TParameters> AsReadOnly<TParameters>(this IParametersSource<TParameters> parametersSource)
			where TParameters : class
		{
			Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
			return new ReadOnlyParametersSource<TParameters>(parametersSource);
		}

		public static DeferredParametersSource<TParameters> Defer<TParameters>(this IParametersSource<TParameters> parametersSource)
			where TParameters : class
		{
			Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
			return new DeferredParametersSource<TParameters>(parametersSource);
		}

		#region private sealed class ReadOnlyParametersSource<TParameters> : IParametersProvider<TParameters>

		private sealed class ReadOnlyParametersSource<TParameters> : IParametersProvider<TParameters>
			where TParameters : class
		{
			public ReadOnlyParametersSource(IParametersSource<TParameters> parametersSource)
			{
				Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
				ParametersSource = parametersSource;
			}

			public TParameters Parameters => ParametersSource.Parameters;

			public TParameters Defaults => ParametersSource.Defaults;

			/// <summary>
			/// The wrapper subscribes to the underlying source only while it has handlers, so an
			/// unused read-only view holds no subscription.
			/// </summary>
			public event EventHandler ParametersChanged
			{
				add
				{
					EventHandler handler, newHandler;
					bool subscribe;
					do
					{
						// Lock-free update: retries until no other thread changed the handler list
						// between read and swap.
						handler = _parametersChanged;
						newHandler = (EventHandler)Delegate.Combine(handler, value);
						// Only the transition from no handlers to some triggers the single
						// upstream subscription.
						subscribe = (handler is null);
					}
					while (Interlocked.CompareExchange(ref _parametersChanged, newHandler, handler) != handler);
					if (subscribe)
					{
						ParametersSource.ParametersChanged += OnParametersChanged;
					}
				}
				remove
				{
					EventHandler handler, newHandler;
					bool unsubscribe;
					do
					{
						handler = _parametersChanged;
						newHandler = (EventHandler)Delegate.Remove(handler, value);
						// Removing the last handler drops the upstream subscription; removing an
						// unknown handler leaves it untouched.
						unsubscribe = (newHandler is null);
					}
					while (Interlocked.CompareExchange(ref _parametersChanged, newHandler, handler) != handler);
					if (unsubscribe)
					{
						ParametersSource.ParametersChanged -= OnParametersChanged;
					}
				}
			}

			[NotNull]
			private IParametersSource<TParameters> ParametersSource { get; }

			private void OnParametersChanged(object sender, EventArgs e)
			{
				OnParametersChanged(e);
			}

			private void OnParametersChanged(EventArgs e)
			{
				// Re-raised with this wrapper as sender, so listeners never receive the writable
				// source.
				_parametersChanged?.Invoke(this, e);
			}

			private EventHandler _parametersChanged;
		}

		#endregion
	}
}
