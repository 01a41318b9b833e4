namespace Dalledor.Http
{
	/// <summary>
	/// Session identifier generator.
	/// </summary>
	public interface ISessionIdGenerator
	{
		/// <summary>
		/// Generates random session identifier.
		/// </summary>
		/// <returns>Session identifier.</returns>
		string Generate();
	}
}
