namespace CarControl.Tags.Framework.Resources
{
  using System.Drawing;
  using System.Globalization;
  using System.Resources;

  /// <summary>
  ///   Looks up the images of the tags framework, in the same way as TriggersResources does for
  ///   the triggers.
  /// </summary>
  internal static class TagsResources
  {
    private static ResourceManager resourceMan;

    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("CarControl.Tags.Resources.TagsResources", typeof(TagsResources).Assembly);
        }
        return resourceMan;
      }
    }

    internal static CultureInfo Culture { get; set; }

    internal static Bitmap ImgTag
    {
      get
      {
        object obj = ResourceManager.GetObject("ImgTag", Culture);
        return ((Bitmap)(obj));
      }
    }
  }
}
