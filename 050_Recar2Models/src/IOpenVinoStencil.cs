using System.Text.RegularExpressions;

namespace Recar2.Models
{
	/// <summary>
	/// Интерфейс трафарета OpenVino.
	/// </summary>
	public interface IOpenVinoStencil
	{
		/// <summary>
		/// Идентификатор трафарета.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Регулярное выражение трафарета.
		/// </summary>
		Regex Regex { get; }

		/// <summary>
		/// Образец.
		/// </summary>
		string Sample { get; }
	}
}
