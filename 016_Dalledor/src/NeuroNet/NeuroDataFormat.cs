namespace Dalledor.NeuroNet
{
	/// <summary>
	/// Формат хранения данных нейронной сети.
	/// </summary>
	public enum NeuroDataFormat : int
	{
		/// <summary>
		/// GetFormatForExtension returns None for an unknown extension. FromFile and Save then use
		/// DefaultFormat.
		/// </summary>
		None = 0,
		RCN = 1,
		SNN = 2,
	}
}
