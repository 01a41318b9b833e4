/*
 * Collects string keys that name position readings and their range bounds in AXIS camera data.
 * Autofocus, zoom and focus are lowercase, while the range keys use PascalCase.
 */
namespace Dalledor.Video.AXIS
{
	public static class PositionDataKeys
	{
		#region Public Constants

		public const string Autofocus = "autofocus";
		public const string Zoom = "zoom";
		public const string Focus = "focus";
		/// <summary>
		/// Min/Max pairs give the lower and upper bound for pan, tilt, zoom, iris, focus, field
		/// angle and brightness.
		/// </summary>
		public const string MinPan = "MinPan";
		public const string MaxPan = "MaxPan";
		public const string MinTilt = "MinTilt";
		public const string MaxTilt = "MaxTilt";
		public const string MinZoom = "MinZoom";
		public const string MaxZoom = "MaxZoom";
		public const string MinIris = "MinIris";
		public const string MaxIris = "MaxIris";
		public const string MinFocus = "MinFocus";
		public const string MaxFocus = "MaxFocus";
		public const string MinFieldAngle = "MinFieldAngle";
		public const string MaxFieldAngle = "MaxFieldAngle";
		public const string MinBrightness = "MinBrightness";
		public const string MaxBrightness = "MaxBrightness";

		#endregion Public Constants
	}
}
