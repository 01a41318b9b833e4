/*
 * Assembles a parameter set purely from a repository's default objects, without reading any
 * storage. It walks the spatial, affine and color descriptor lists in repository order. The
 * spatial descriptor named "Bounds" goes into its own slot rather than into the spatial list.
 */
using System.Collections.Generic;

namespace Dalledor.IPL
{
  public static class ImageTransformParametersRepositoryExtensions
  {
    /// <summary>
    /// Builds parameters object containing spatial, affine and color transforms
    /// which are marked as <see cref="TransformParametersDescriptorFlags.Mandatory"/>.
    /// </summary>
    public static ImageTransformParameters BuildDefaultParameters(this IImageTransformParametersRepository repository)
    {
      Verify.Argument.IsNotNull(repository, nameof(repository));

      //
      // Construct default parameters
      //

      List<IImageTransformParameters<ISpatialImageTransform>> spatial = null; // Except Bounds
      List<IImageTransformParameters<IAffineImageTransform>>  affine  = null;
      List<IImageTransformParameters<IColorImageTransform>>   color   = null;

      IImageTransformParameters<ISpatialImageTransform>       bounds  = null;

      // Spatial transforms

      foreach (ITransformParametersDescriptor<ISpatialImageTransform> descriptor in repository.SpatialTransforms)
      {
        // Mandatory must be set; other flag bits, such as SingleInstance, don't matter here.
        if ((descriptor.Flags & TransformParametersDescriptorFlags.Mandatory) == TransformParametersDescriptorFlags.Mandatory)
        {
          // Matched by name; if more than one mandatory spatial descriptor had this name, the last
          // one in the list would win.
          if (descriptor.TransformName == "Bounds")
          {
            bounds = descriptor.Defaults;
          }
          else
          {
            // Lists are created on first use, so a kind with no mandatory descriptors passes null,
            // not an empty list.
            if (spatial == null)
            {
              spatial = new List<IImageTransformParameters<ISpatialImageTransform>>();
            }

            spatial.Add(descriptor.Defaults);
          }
        }
      }

      // Affine transforms

      foreach (ITransformParametersDescriptor<IAffineImageTransform> descriptor in repository.AffineTransforms)
      {
        if ((descriptor.Flags & TransformParametersDescriptorFlags.Mandatory) == TransformParametersDescriptorFlags.Mandatory)
        {
          if (affine == null)
          {
            affine = new List<IImageTransformParameters<IAffineImageTransform>>();
          }

          affine.Add(descriptor.Defaults);
        }
      }

      // Color transforms

      foreach (ITransformParametersDescriptor<IColorImageTransform> descriptor in repository.ColorTransforms)
      {
        if ((descriptor.Flags & TransformParametersDescriptorFlags.Mandatory) == TransformParametersDescriptorFlags.Mandatory)
        {
          if (color == null)
          {
            color = new List<IImageTransformParameters<IColorImageTransform>>();
          }

          color.Add(descriptor.Defaults);
        }
      }

      // The sets passed here are the descriptors' own Defaults objects, shared with every other
      // caller.
      return new ImageTransformParameters(spatial, affine, color, bounds);
    }
  }
}
