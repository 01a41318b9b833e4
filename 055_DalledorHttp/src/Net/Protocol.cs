namespace Dalledor.Http.Net
{
	/// <summary>
	/// Network protocol.
	/// </summary>
	public enum Protocol
	{
		/// <summary>
		/// Hyper text transfer protocol.
		/// </summary>
		Http,
		/// <summary>
		/// Http over secure sockets layer.
		/// </summary>
		Https,
	}
}
