using System;
using System.Collections.Generic;
using Dalledor.Framework;
using Dalledor.Storage;

namespace Dalledor.AppServices
{
	/// <summary>
	/// Represents common implementation of <see cref="ISerializableConfiguration" />
	/// interface. Also provides a set of <see langword="static" /> methods for creating
	/// instances of <see cref="SerializableConfiguration{TParameters}" /> class.
	/// </summary>
	/// <remarks>
	/// Note that this class alone is not very useful because it is designed
	/// for the derived <see cref="SerializableConfiguration{TParameters}" /> class.
	/// </remarks>
	public class SerializableConfiguration : ISerializableConfiguration
	{
		#region public static methods

		/// <summary>
		/// Creates a simple <see cref="SerializableConfiguration{TParameters}" />
		/// instance that at any moment provides its initial <paramref name="defaults" />.
		/// </summary>
		/// <remarks>Use it if your configuration provides constant preferences.</remarks>
		public static SerializableConfiguration<TParameters> Create<TParameters>(
			ConfigurationName name,
			IParametersSerializer<TParameters> serializer,
			TParameters defaults)
			where TParameters : class
		{
			return new SerializableConfiguration<TParameters>(name, serializer, defaults);
		}

		/// <summary>
		/// Creates a complex <see cref="SerializableConfiguration{TParameters}" />
		/// instance that encapsulates a number of <paramref name="configurations"/>.
		/// </summary>
		/// <remarks>Use it if you need to combine several configurations with each
		/// other in a hierarchical tree.</remarks>
		public static SerializableConfiguration<TParameters> Create<TParameters>(
			ConfigurationName name,
			IEnumerable<ISerializableConfiguration> configurations,
			IParametersSerializer<TParameters> serializer,
			TParameters defaults)
			where TParameters : class
		{
			return new SerializableConfiguration<TParameters>(name, configurations, serializer, defaults, true);
		}

		internal static IReadOnlyList<ISerializableConfiguration> ValidateConfigurations(IEnumerable<ISerializableConfiguration> configurations)
		{
			Verify.Argument.IsNotNull(configurations, nameof(configurations));

			var list = new List<ISerializableConfiguration>();
			var unique = new HashSet<ISerializableConfiguration>();

			// ensure no nulls, no collisions
			foreach (var configuration in configurations)
			{
				// Nulls, nameless entries and duplicates all throw ArgumentException; the input
				// order is kept.
				if (configuration == null)
					throw new ArgumentException("Null configurations are not allowed.", nameof(configurations));
				if (configuration.Name == null)
					throw new ArgumentException("Configurations with undefined name are not allowed.", nameof(configurations));
				if (!unique.Add(configuration))
					throw new ArgumentException("Duplicate configurations are not allowed.", nameof(configurations));

				list.Add(configuration);
			}

			return list.AsReadOnly();
		}

		#endregion


		#region public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableConfiguration" /> class.
		/// </summary>
		public SerializableConfiguration(ConfigurationName name)
		{
			Verify.Argument.IsNotNull(name, nameof(name));
			Name = name;
			// A leaf configuration has no children and a null RootNode, so the tree calls below
			// are skipped.
			Children = Preallocated<ISerializableConfiguration>.EmptyArray;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableConfiguration" /> class.
		/// </summary>
		public SerializableConfiguration(ConfigurationName name, IEnumerable<ISerializableConfiguration> configurations, bool childrenFirst = true)
		{
			Verify.Argument.IsNotNull(name, nameof(name));
			Verify.Argument.IsNotNull(configurations, nameof(configurations));

			Name = name;
			Children = ValidateConfigurations(configurations);
			_childrenFirst = childrenFirst;
			RootNode = ConfigurationNode.BuildTree(Children);
		}

		#endregion


		#region public properties

		/// <summary>
		/// Gets the configuration <see cref="ConfigurationName">name</see>.
		/// </summary>
		[NotNull]
		public ConfigurationName Name { get; }

		/// <summary>
		/// Gets the child configurations.
		/// </summary>
		[NotNull]
		public IReadOnlyList<ISerializableConfiguration> Children { get; }

		/// <summary>
		/// Gets the tree reference if configuration is complex, that is
		/// if it has child configurations.
		/// </summary>
		[CanBeNull]
		private ConfigurationNode RootNode { get; }

		#endregion


		#region public methods

		/// <summary>
		/// Loads parameter values from a given <paramref name="reader"/>.
		/// </summary>
		public void Load(IObjectStorageReader reader)
		{
			Verify.Argument.IsNotNull(reader, nameof(reader));

			// childrenFirst decides whether children load before this node's own parameters or
			// after; Save follows the same order.
			if (_childrenFirst)
			{
				RootNode?.Load(reader);
				OnLoad(reader);
			}
			else
			{
				OnLoad(reader);
				RootNode?.Load(reader);
			}
		}

		/// <summary>
		/// Saves parameter values to a given <paramref name="writer"/>.
		/// </summary>
		public void Save(IObjectStorageWriter writer)
		{
			Verify.Argument.IsNotNull(writer, nameof(writer));

			if (_childrenFirst)
			{
				RootNode?.Save(writer);
				OnSave(writer);
			}
			else
			{
				OnSave(writer);
				RootNode?.Save(writer);
			}
		}

		/// <summary>
		/// Resets parameter values to default ones.
		/// </summary>
		public void SetDefaults()
		{
			// Children are always reset before this node regardless of childrenFirst.
			RootNode?.SetDefaults();
			OnSetDefaults();
		}

		#endregion


		#region protected virtual methods

		/// <summary>
		/// Implements <see cref="Load"/> method of the current class/interface.
		/// </summary>
		protected virtual void OnLoad(IObjectStorageReader reader)
		{
		}

		/// <summary>
		/// Implements <see cref="Save"/> method of the current class/interface.
		/// </summary>
		protected virtual void OnSave(IObjectStorageWriter writer)
		{
		}

		/// <summary>
		/// Implements <see cref="SetDefaults"/> method of the current class/interface.
		/// </summary>
		protected virtual void OnSetDefaults()
		{
		}

		#endregion


		#region private fields

		private readonly bool _childrenFirst = true;

		#endregion
	}

	/// <summary>
	/// Provides basic implementation of <see cref="ISerializableConfiguration" />.
	/// </summary>
	/// <typeparam name="TParameters">The type of configuration parameters.</typeparam>
	/// <remarks>
	/// The <typeparamref name="TParameters"/> defines a configuration parameter
	/// collection. Its class/struct descriptor must be information-rich, that is
	/// contain all the required parameter annotations and metadata.
	/// Each configuration parameter must be represented by single
	/// <see langword="public" /> <see langword="get" />-<see langword="set" />
	/// property, without indexers. Name and type of property will be used
	/// as parameter name/type. You also may create a serializer using
	/// <see cref="ParametersSerializerBuilder.BuildFor"/> method for reliable
	/// configuration state save-restore operations guaranteed by a compiler.
	/// </remarks>
	public class SerializableConfiguration<TParameters> : SerializableConfiguration, IParametersSource<TParameters>
		where TParameters : class
	{
		/// <summary>
		/// Raises the <see cref="ParametersChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnParametersChanged(EventArgs e)
		{
			ParametersChanged?.Invoke(this, e);
		}

		#region public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableConfiguration{TParameters}" /> class.
		/// </summary>
		public SerializableConfiguration(ConfigurationName name, IParametersSerializer<TParameters> serializer, TParameters defaults)
			: base(name)
		{
			Verify.Argument.IsNotNull(serializer, nameof(serializer));
			Verify.Argument.IsNotNull(defaults, nameof(defaults));

			Serializer = serializer;
			Defaults = defaults;
			// Parameters start as the defaults instance itself, so SetDefaults before any change
			// raises no event.
			_parameters = defaults;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableConfiguration{TParameters}" /> class.
		/// </summary>
		public SerializableConfiguration(ConfigurationName name, IEnumerable<ISerializableConfiguration> configurations,
			IParametersSerializer<TParameters> serializer, TParameters defaults, bool childrenFirst = true)
			: base(name, configurations, childrenFirst)
		{
			Verify.Argument.IsNotNull(serializer, nameof(serializer));
			Verify.Argument.IsNotNull(defaults, nameof(defaults));

			Serializer = serializer;
			Defaults = defaults;
			_parameters = defaults;
		}

		#endregion


		#region public properties

		/// <summary>
		/// Gets or sets the configuration parameter set. Once
		/// changed, the <see cref="ParametersChanged"/> event is raised.
		/// </summary>
		[NotNull]
		public TParameters Parameters
		{
			get { return _parameters; }
			set
			{
				Verify.Argument.IsNotNull(value, nameof(value));
				if (_parameters != value)
				{
					_parameters = value;
					OnParametersChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the default configuration parameters.
		/// </summary>
		[NotNull]
		public TParameters Defaults { get; }

		#endregion


		#region protected virtual methods

		/// <summary>
		/// Gets the serializer of configuration parameters.
		/// </summary>
		[NotNull]
		protected IParametersSerializer<TParameters> Serializer { get; }

		/// <summary>
		/// Implements <see cref="Load"/> method of the current class/interface.
		/// </summary>
		protected override void OnLoad(IObjectStorageReader reader)
		{
			// Goes through the setter, so a load raises ParametersChanged whenever it yields a new
			// instance.
			Parameters = Serializer.Load(reader);
		}

		/// <summary>
		/// Implements <see cref="Save"/> method of the current class/interface.
		/// </summary>
		protected override void OnSave(IObjectStorageWriter writer)
		{
			Serializer.Save(Parameters, writer);
		}

		/// <summary>
		/// Implements <see cref="SetDefaults"/> method of the current class/interface.
		/// </summary>
		protected override void OnSetDefaults()
		{
			Parameters = Defaults;
		}

		#endregion


		#region public events

		/// <summary>
		/// Occurs when the <see cref="Parameters"/> value is replaced
		/// with a different one, either explicitly or implicitly via
		/// <see cref="SerializableConfiguration.SetDefaults"/> or load calls.
		/// </summary>
		public event EventHandler ParametersChanged;

		#endregion

		#region private fields

		private TParameters _parameters;

		#endregion
	}
}
