namespace Recar2.Models
{
	/// <summary>
	/// Идентификатор раскодировщика.
	/// </summary>
	public enum OpenVinoModelDecoderType
	{
		/// <summary>
		/// По умолчанию.
		/// </summary>
		Default = 0,

		/// <summary>
		/// Intel (CN).
		/// </summary>
		Intel_CN,
	}
}
