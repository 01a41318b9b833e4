namespace Recar2.Core.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("Recar2.Core.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string ALG_CONFIG_DEFAULT_NAME
		{
			get { return ResourceManager.GetString("ALG_CONFIG_DEFAULT_NAME", resourceCulture); }
		}

		internal static string MSG_ERROR
		{
			get { return ResourceManager.GetString("MSG_ERROR", resourceCulture); }
		}

		internal static string MSG_NO_VIDEO
		{
			get { return ResourceManager.GetString("MSG_NO_VIDEO", resourceCulture); }
		}

		internal static string MSG_NOT_READY
		{
			get { return ResourceManager.GetString("MSG_NOT_READY", resourceCulture); }
		}

		internal static string MSG_VIDEO_FAILED
		{
			get { return ResourceManager.GetString("MSG_VIDEO_FAILED", resourceCulture); }
		}

		internal static string VIDEOSRC_AVI_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_AVI_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_AVI_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_AVI_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_DX_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_DX_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_DX_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_DX_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_IPCAM_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_IPCAM_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_IPCAM_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_IPCAM_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_LIVE_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_LIVE_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_LIVE_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_LIVE_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_NULL_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_NULL_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_NULL_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_NULL_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_SDUCAM_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_SDUCAM_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_SDUCAM_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_SDUCAM_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_SMARTCAM_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_SMARTCAM_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_SMARTCAM_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_SMARTCAM_NAME", resourceCulture); }
		}

		internal static string VIDEOSRC_USB_DESC
		{
			get { return ResourceManager.GetString("VIDEOSRC_USB_DESC", resourceCulture); }
		}

		internal static string VIDEOSRC_USB_NAME
		{
			get { return ResourceManager.GetString("VIDEOSRC_USB_NAME", resourceCulture); }
		}
	}
}
