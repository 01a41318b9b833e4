namespace Recar2.Onvif
{
	/// <summary>
	/// OpenGL defaults for ONVIF module.
	/// </summary>
	internal static class OpenGLDefaults
	{
		/// <summary>
		/// Use OpenGL for main video output channel.
		/// </summary>
		public static bool UseForVideoDisplay
		{
			// Read when a DeviceView is created, so set it before the dialog is built.
			get; set;
		}
	}
}
