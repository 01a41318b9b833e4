using System.Drawing;
using System.Runtime.Versioning;

namespace Dalledor.Controls
{
	/// <summary>
	/// Supports exposing icons through an abstract way.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public interface IIconResource
	{
		/// <summary>
		/// Gets icon with specified size.
		/// </summary>
		/// <param name="sizeHint">Prefered icon size.</param>
		/// <returns><see cref="System.Drawing.Bitmap"/> object containing icon data.</returns>
		Bitmap GetIcon(int sizeHint);
	}
}
