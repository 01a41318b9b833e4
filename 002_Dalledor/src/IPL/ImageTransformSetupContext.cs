/*
 * Carries the settings for the transform setup UI: an allocator reference, a parameters
 * repository, the preview sources and the preview rendering options, all of which may be null or
 * left at their defaults. It also keeps a registry that maps parameter types to factories for
 * editor controls. TryCreateControl looks a factory up by the exact runtime type of the
 * parameters, so a subclass of a registered type gets no control unless that subclass is
 * registered itself.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Widgets;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.IPL
{
  public class ImageTransformSetupContext
  {
    /// <summary>
    /// Keyed by the exact parameter type; each value wraps a strongly typed factory.
    /// </summary>
    private readonly Dictionary<Type, Func<IImageTransformParameters, Control>> _viewFactories = new Dictionary<Type, Func<IImageTransformParameters, Control>>();

    /// <summary>
    /// Starts with the editors of the transforms of the default repository (their views are
    /// internal to this library); a caller may replace or remove any of them.
    /// </summary>
    public ImageTransformSetupContext()
    {
      this.RegisterViewFactory<CorrectDistortionImageTransformParameters>(p => new CorrectDistortionTransformView(p));
      this.RegisterViewFactory<VerticalPerspectiveTransformParameters>(p => new VerticalPerspectiveTransformView(p));
      this.RegisterViewFactory<HorizontalPerspectiveTransformParameters>(p => new HorizontalPerspectiveTransformView(p));
      this.RegisterViewFactory<BoundsImageTransformParameters>(p => new BoundsImageTransformView(p));
      this.RegisterViewFactory<RotateImageTransformParameters>(p => new RotateImageTransformView(p));
      this.RegisterViewFactory<ScaleImageTransformParameters>(p => new ScaleImageTransformView(p));
      this.RegisterViewFactory<ShearImageTransformParameters>(p => new ShearImageTransformView(p));
      this.RegisterViewFactory<LinearContrastTransformParameters>(p => new LinearContrastTransformView(p));
    }

    [CanBeNull]
    public Reference<IImageDataAllocator> ImageDataAllocatorReference { get; set; }

    [CanBeNull]
    public IImageTransformParametersRepository ParametersRepository { get; set; }

    [CanBeNull]
    public IReadOnlyList<IPreviewImageSource> PreviewImageSources { get; set; }

    /// <summary>
    /// Defaults to GDI+, the only context on which the preview's equals sign is drawn.
    /// </summary>
    public WidgetRenderContextType PreviewRenderContextType { get; set; } = WidgetRenderContextType.GdiPlus;

    public Color PreviewImageBackground { get; set; }

    /// <summary>
    /// A null factory removes the registration for TParameters; registering the same type again
    /// replaces the earlier factory.
    /// </summary>
    public void RegisterViewFactory<TParameters>(Func<TParameters, Control> factory) where TParameters : IImageTransformParameters
    {
      if (factory == null)
      {
        this._viewFactories.Remove(typeof (TParameters));
      }
      else
      {
        // Casting through object allows the interface-to-TParameters cast. It holds because
        // TryCreateControl calls this wrapper only for objects whose runtime type is exactly
        // TParameters.
        this._viewFactories[typeof (TParameters)] = p => factory((TParameters) (object) p);
      }
    }

    public Control TryCreateControl(IImageTransformParameters parameters)
    {
      Func<IImageTransformParameters, Control> func;
      // Returns null for null parameters or for an unregistered type; callers must handle a
      // missing editor.
      return parameters != null && this._viewFactories.TryGetValue(parameters.GetType(), out func) ? func(parameters) : null;
    }
  }
}
