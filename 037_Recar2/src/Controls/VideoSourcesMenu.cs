/*
 * Builds a context menu of the video sources known to the kernel's video manager, plus entries
 * that launch IP camera and ONVIF setup wizards. Picking a source or finishing a wizard sets
 * SelectedVideoSource, which moves the check mark, and then raises SelectedVideoSourceChanged,
 * sometimes with an already configured image source. The event lives in the component's Events
 * list under a static key. IPAddressTesterImpl lets the IP camera wizard ask whether an address is
 * already configured on one of the kernel's channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Video;
using Dalledor.Video.FFmpeg;
using Dalledor.Video.IPConf;
using Dalledor.Video.Services;
using Recar2.Core;
using Recar2.Onvif;

namespace Recar2.Controls
{
  /// <summary>
  /// Video sources menu.
  /// </summary>
  internal sealed class VideoSourcesMenu : ContextMenuStrip
  {
    /// <summary>
    /// The localization scope of the <see cref="VideoSourcesMenu"/> class.
    /// </summary>
    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.VideoSourcesMenu");

    static VideoSourcesMenu()
    {
      Locales.LoadFromAssembly(typeof(VideoSourcesMenu).Assembly);
    }

    /// <summary>
    /// Key object under which subscriptions are stored in the Events handler list.
    /// </summary>
    private static readonly object SelectedVideoSourceChangedEvent = new();

    /// <summary>
    /// Executed when the <see cref="SelectedVideoSource"/> property changes.
    /// </summary>
    public event EventHandler<VideoSourceSelectedEventArgs> SelectedVideoSourceChanged
    {
      add => Events.AddHandler(SelectedVideoSourceChangedEvent, value);
      remove => Events.RemoveHandler(SelectedVideoSourceChangedEvent, value);
    }

    private void OnSelectedVideoSourceChanged(VideoSourceSelectedEventArgs e)
    {
      if (Events[SelectedVideoSourceChangedEvent] is EventHandler<VideoSourceSelectedEventArgs> handler)
        handler(this, e);
    }

    private Kernel Kernel { get; }

    private VideoSourceManager VideoSourceManager { get; }


    private VideoSourceInfo _selectedVideoSource;

    /// <summary>
    /// Gets or sets the selected video source.
    /// </summary>
    public VideoSourceInfo SelectedVideoSource
    {
      get
      {
        return _selectedVideoSource;
      }
      // Setting the property only updates check marks and raises no event, so the click handlers
      // raise SelectedVideoSourceChanged themselves; the check goes to the item whose Tag is this
      // exact instance.
      set
      {
        if (!ReferenceEquals(_selectedVideoSource, value))
        {
          _selectedVideoSource = value;
          foreach (var item in Items.OfType<ToolStripMenuItem>())
          {
            item.Checked = ReferenceEquals(item.Tag, value);
          }
        }
      }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="VideoSourcesMenu"/> class.
    /// </summary>
    /// <param name="kernel">The kernel.</param>
    /// <param name="advanced"><see langword="true"/> to include advanced video sources.</param>
    public VideoSourcesMenu(Kernel kernel, bool advanced)
    {
      Verify.Argument.IsNotNull(kernel, nameof(kernel));

      Kernel = kernel;
      VideoSourceManager = kernel.VideoManager;
      // ToArray runs the lazy item sequence once here, so later changes to the manager's sources
      // do not alter the menu.
      Items.AddRange(CreateVideoSourceItems(kernel.VideoManager, advanced).ToArray());
    }


    /// <summary>
    /// Order is the default source, then named categories sorted by name, then sources with a blank
    /// category, then the wizard entries; advanced sources appear only when advanced is true. With
    /// categories Files and Cameras, Cameras comes first.
    /// </summary>
    private IEnumerable<ToolStripItem> CreateVideoSourceItems(VideoSourceManager manager, bool advanced)
    {
      // Default item
      yield return ItemFromSourceType(manager.DefaultVideoSource);

      // Video sources with category
      foreach (var category in manager.VideoSources
        .Where(vs => advanced || !vs.IsAdvanced)
        .GroupBy(info => info.CategoryName)
        .Where(g => !string.IsNullOrWhiteSpace(g.Key))
        .OrderBy(g => g.Key))
      {
        yield return new ToolStripSeparator() { Name = category.Key };
        foreach (var vsi in category)
        {
          // The default source already heads the menu, so it is skipped inside its category.
          if (!ReferenceEquals(vsi, manager.DefaultVideoSource))
            yield return ItemFromSourceType(vsi);
        }
      }

      // No video source categories            
      var noCategory = manager.VideoSources
        .Where(vs => advanced || !vs.IsAdvanced)
        .GroupBy(info => info.CategoryName)
        .FirstOrDefault(g => string.IsNullOrWhiteSpace(g.Key));
      // Only the first group whose key is blank is listed, after all named categories.
      if (noCategory != null)
      {
        yield return new ToolStripSeparator() { Name = noCategory.Key };
        foreach (var vsi in noCategory)
        {
          if (!ReferenceEquals(vsi, manager.DefaultVideoSource))
            yield return ItemFromSourceType(vsi);
        }
      }

      // IP Cameras section
      if (manager.VideoSources.Any(vs => vs.Factory.Description.SupportedServices.Contains(typeof(IIPCameraConfiguration))))
      {
        // Shown only when some source supports IP camera configuration, which the wizard's capture
        // methods are built from.
        yield return new ToolStripSeparator();

        ToolStripMenuItem wizardItem =
          new ToolStripMenuItem("%IPCameraConnectionConfigurationWizard%", null, OnIPCameraConnectionWizardClick);
        wizardItem.Localize(LocalizationScope);
        yield return wizardItem;
      }

      // Onvif section
      if (manager.VideoSources.Any(vs => vs.Factory.Description.SupportedServices.Contains(typeof(IIPCameraConfiguration))))
      {
        // The ONVIF entry uses the same availability check as the IP camera wizard.
        yield return new ToolStripSeparator();

        ToolStripMenuItem wizardItem =
          new ToolStripMenuItem("%OnvifWizard%", null, OnOnvifWizardClick);
        wizardItem.Localize(LocalizationScope);
        yield return wizardItem;
      }
    }


    private ToolStripMenuItem ItemFromSourceType(VideoSourceInfo vsi)
    {
      return new ToolStripMenuItem(vsi.DisplayName, null, OnItemClick) { Tag = vsi };
    }

    private sealed class IPAddressTesterImpl : IIPAddressTester
    {
      public IPAddressTesterImpl(Kernel kernel)
      {
        Kernel = kernel;
      }

      [NotNull]
      private Kernel Kernel { get; }

      /// <summary>
      /// Compares the address text with each channel's configured HostName by exact string
      /// equality, so a channel set up with a host name does not match its IP address. The address
      /// is formatted once, at the first channel that has a configuration.
      /// </summary>
      public bool IsInUse(IPAddress address)
      {
        if (address == null)
          return false;

        string hostName = null;
        foreach (var vc in Kernel.VideoChannels)
        {
          var source = vc.ImageSource;
          if (source == null)
            continue;

          IPCameraConnectionConfiguration cfg = null;
          // cfg stays null when the lambda is not run or returns nothing, and that channel is
          // skipped.
          source.Services.Invoke<IIPCameraConfiguration>(svc => cfg = svc.TryGetConfiguration());
          if (cfg == null)
            continue;

          if (hostName == null)
          {
            hostName = address.ToString();
          }

          if (cfg.HostName == hostName)
            return true;            
        }

        return false;
      }
    }


    #region Event handlers

    /// <summary>
    /// Items from ItemFromSourceType carry their VideoSourceInfo in Tag; the event fires even when
    /// the same source is picked again.
    /// </summary>
    private void OnItemClick(object sender, EventArgs args)
    {
      var menuItem = (ToolStripMenuItem) sender;
      VideoSourceInfo vsi = (VideoSourceInfo) menuItem.Tag;
      SelectedVideoSource = vsi;
      OnSelectedVideoSourceChanged(new VideoSourceSelectedEventArgs(vsi));
    }

    private void OnIPCameraConnectionWizardClick(object sender, EventArgs args)
    {
      // Each source that can take an IP camera configuration becomes a capture method offered by
      // the wizard.
      var methods = VideoSourceManager.VideoSources
        .Where(vs => vs.Factory.Description.SupportedServices.Contains(typeof(IIPCameraConfiguration)))
        .Select(vs => StreamCaptureMethod.FromImageSourceFactory(vs.Factory, vs.StreamCaptureMethodMetadata))
        .ToList();

      if (methods.Count > 0)
      {
        var dlg = new IPCameraConnectionConfigurationWizard2(methods) { IPAddressTester = new IPAddressTesterImpl(Kernel) };

        var result = dlg.ShowDialog(SourceControl);
        if (result.DialogResult == DialogResult.OK)
        {
          // The wizard's chosen factory is mapped back to its source by reference; when none
          // matches, null is selected and reported together with the created image source.
          VideoSourceInfo vsi = VideoSourceManager.VideoSources.FirstOrDefault(i => ReferenceEquals(i.Factory, result.ImageSourceFactory));

          SelectedVideoSource = vsi;
          OnSelectedVideoSourceChanged(new VideoSourceSelectedEventArgs(vsi, result.ImageSource));
        }
      }
    }

    private void OnOnvifWizardClick(object sender, EventArgs args)
    {
      using var dlg = new OnvifWizardForm();

      var dialogResult = dlg.ShowDialog(this);
      if (dialogResult == DialogResult.OK)
      {
        // Cancelling, a missing stream URI or the lack of an FFmpeg-backed source ends the handler
        // without raising the event.
        var streamUri = dlg.StreamURI;
        if (streamUri is null)
          return;

        var ffmpegSourceInfo = VideoSourceManager.VideoSources.FirstOrDefault(x => x.Factory is FFmpegImageSourceFactory);
        if (ffmpegSourceInfo is null)
          return;
        // The selection changes before the image source is created, so if Create returns another
        // type the check mark moves but no event is raised.
        SelectedVideoSource = ffmpegSourceInfo;
        if (ffmpegSourceInfo.Factory.Create() is FFmpegImageSource ffmpegImageSource)
        {
          // The stream URI from the wizard is combined with the library defaults for open timeout,
          // repetition and stream timestamps.
          ffmpegImageSource.Parameters = new FFmpegImageSourceParameters(streamUri, FFmpegImageSourceParameters.Defaults.OpenTimeout, FFmpegImageSourceParameters.Defaults.AutoRepeat, FFmpegImageSourceParameters.Defaults.PreferStreamTimestamps, 5000000L, TimeSpan.Zero, null);
          OnSelectedVideoSourceChanged(new VideoSourceSelectedEventArgs(ffmpegSourceInfo, ffmpegImageSource));
        }
      }
    }

    #endregion
  }
}
