namespace Dalledor.Http
{
	using System;

	/// <summary>
	/// Provides HTTP service.
	/// </summary>
	public interface IHttpService : IDisposable
	{
		/// <summary>
		/// Gets whether service is opened (started).
		/// </summary>
		bool IsOpen { get; }

		/// <summary>
		/// Opens (starts) service.
		/// </summary>
		void Open();
		/// <summary>
		/// Closes (stops) service.
		/// </summary>
		void Close();
	}
}
