namespace Dalledor.Http
{
	/// <summary>
	/// Cache scope.
	/// </summary>
	public enum CacheScope
	{
		/// <summary>
		/// Private scope, cached instance is only suitable for client.
		/// </summary>
		Private,
		/// <summary>
		/// Public scope, cached instance is suitable for everyone.
		/// </summary>
		Public,
	}
}
