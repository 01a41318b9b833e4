/*
 * Reader and writer contracts that pass layer data as raw pointers to arrays, each with a count of
 * elements.
 */
namespace Dalledor.NeuroNet
{
	internal unsafe interface IStorageFormatReader
	{
		int GetNumLayers();
		void GetNeuronNumbers( int* layers, int num );
		void FillLayerData( NeuroLayer* layers, int num );
	}

	internal unsafe interface IStorageFormatWriter
	{
		void Write( NeuroLayer* layers, int num );
	}
}
