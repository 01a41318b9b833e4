/*
 * A configuration named "Composite" for CompositeAlgorithmParameters, which hands
 * SerializableConfiguration that type's Serializer and Defaults and adds nothing of its own.
 */
using Dalledor;
using Dalledor.Storage;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
	public class CompositeAlgorithmConfiguration : SerializableConfiguration<CompositeAlgorithmParameters>
	{
		public CompositeAlgorithmConfiguration()
			: base(new ConfigurationName("Composite"), CompositeAlgorithmParameters.Serializer, CompositeAlgorithmParameters.Defaults)
		{
		}
	}

}
