using System.Collections.Generic;
using Dalledor.Framework;
using Dalledor.Storage;

namespace Dalledor.AppServices
{
	/// <summary>
	/// Represents a collection of <see cref="ISerializableConfiguration" />
	/// instances that may be loaded/saved via a single operation.
	/// </summary>
	public class RootApplicationConfigurationFile : ApplicationConfigurationXmlFile
	{
		#region public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RootApplicationConfigurationFile" /> class.
		/// </summary>
		public RootApplicationConfigurationFile(
			IApplicationProfileDirectory directory,
			string fileName,
			IEnumerable<ISerializableConfiguration> configurations) :
			this("root",
				directory, fileName, configurations)
		{
		}

		#endregion


		#region protected constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RootApplicationConfigurationFile" /> class.
		/// </summary>
		protected RootApplicationConfigurationFile(
			string id,
			IApplicationProfileDirectory directory,
			string fileName,
			IEnumerable<ISerializableConfiguration> configurations) :
			base(id, directory, fileName)
		{
			// Rejects null, unnamed and duplicate configurations before the tree is built.
			Configurations = SerializableConfiguration.ValidateConfigurations(configurations);
			RootNode = ConfigurationNode.BuildTree(Configurations);
		}

		#endregion


		#region private properties

		[NotNull]
		private ConfigurationNode RootNode { get; }

		#endregion


		#region protected properties

		[NotNull]
		protected IReadOnlyList<ISerializableConfiguration> Configurations { get; }

		#endregion


		#region protected overridden properties

		[NotNull]
		protected override string RootSectionName
		{
			get { return "Configuration"; }
		}

		protected override bool CanLoad
		{
			// With no configurations there is nothing to read, so loading is skipped.
			get { return Configurations.Count > 0; }
		}

		#endregion


		#region protected overridden methods

		protected override void LoadCore(IObjectStorageReader reader)
		{
			RootNode.Load(reader);
		}

		protected override void SaveCore(IObjectStorageWriter writer)
		{
			RootNode.Save(writer);
		}

		protected override void LoadDefaultsCore()
		{
			RootNode.SetDefaults();
		}

		#endregion
	}
}
