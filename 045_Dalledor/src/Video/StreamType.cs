/*
 * Lists selectable stream formats; only Auto has a string id within the localization scope.
 */
using Dalledor.Localization;

namespace Dalledor.Video
{
	[LocalizationScope($"{nameof(Dalledor)}.{nameof(Video)}.{nameof(StreamType)}")]
	public enum StreamType
	{
		/// <summary>
		/// Автовыбор
		/// </summary>
		[StringId(nameof(Auto))] Auto = 0,
		JPG = 1,
		MJPG = 2
	}
}
