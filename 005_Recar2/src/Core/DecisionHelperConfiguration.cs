/*
 * Holds the decision parameters under the name "Decisions" together with a nested known-plates
 * algorithm configuration under "KnownPlates". It loads or saves both through one reader or
 * writer, decision parameters first. DecisionHelper hands the nested configuration to its
 * known-plates algorithm factory.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;
using Recar2.Algorithms;

namespace Recar2.Core
{
	//=========================================================================
	internal sealed class DecisionHelperConfiguration : SerializableConfiguration<DecisionHelperParameters>
	{
		//---------------------------------------------------------------------
		[NotNull]
		private readonly SerializableConfiguration<KnownPlatesAlgorithmParameters>	_knownPlatesAlgorithmConfiguration;

		//---------------------------------------------------------------------
		[NotNull]
		public IParametersSource<KnownPlatesAlgorithmParameters> KnownPlatesAlgorithmConfiguration
		{
			// Exposed as a parameters source over the same nested configuration object.
			get => _knownPlatesAlgorithmConfiguration;
		}

		//---------------------------------------------------------------------
		public DecisionHelperConfiguration()
			: base(new ConfigurationName("Decisions"), DecisionHelperParameters.Serializer, DecisionHelperParameters.Defaults)
		{
			_knownPlatesAlgorithmConfiguration = new SerializableConfiguration<KnownPlatesAlgorithmParameters>(new ConfigurationName("KnownPlates"),
				KnownPlatesAlgorithmParameters.Serializer, KnownPlatesAlgorithmParameters.Defaults);
		}

		#region SerializableConfiguration Members

		/// <exception cref="System.IO.IOException"> <paramref name="reader"/> - ошибка в читаемых данных. </exception>
		public void Load(IObjectStorageReader reader)
		{
			// Load and Save use the same order, base section then known plates, so a reader
			// consumes the sections in the order Save wrote them.
			base.Load(reader);
			_knownPlatesAlgorithmConfiguration.Load(reader);
		}

		/// <exception cref="System.IO.IOException"> Возникает ошибка выполнения операции записи в поток. </exception>
		public void Save(IObjectStorageWriter writer)
		{
			base.Save(writer);
			_knownPlatesAlgorithmConfiguration.Save(writer);
		}

		#endregion
	}
}
