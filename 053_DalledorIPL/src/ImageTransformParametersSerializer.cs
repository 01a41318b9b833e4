/*
 * Reads and writes a full ImageTransformParameters through an object storage tree, using the
 * repository to find each transform's serializer by child name. A "Spatial" child holds one child
 * per spatial transform, an "Affine" container for affine transforms and the Bounds entry. A
 * separate "Color" child holds the color transforms. Load drops unknown names and repeats of
 * single-instance transforms, logging each through the tracer, then adds the defaults of every
 * mandatory descriptor that wasn't read. Save writes only sets with a registered descriptor, in
 * the order given.
 */
using System;
using System.Collections.Generic;
using Dalledor.Storage;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.IPL
{
  public class ImageTransformParametersSerializer : AppServices.IParametersSerializer<ImageTransformParameters>
  {
    #region Default Instance

    /// <summary>
    /// Uses the default repository, so only transforms registered there are recognised.
    /// </summary>
    public static ImageTransformParametersSerializer Default { get; } = new ImageTransformParametersSerializer(ImageTransformParametersRepository.Default);

    #endregion

    #region Construction

    public ImageTransformParametersSerializer(IImageTransformParametersRepository repository)
    {
      Verify.Argument.IsNotNull(repository, nameof(repository));

      this.Repository = repository;
    }

    #endregion

    #region Properties

    private IImageTransformParametersRepository Repository { get; }

    #endregion

    #region IParametersSerializer<ImageTransformParameters> Members

    public ImageTransformParameters Load(IObjectStorageReader reader)
    {
      Verify.Argument.IsNotNull(reader, nameof(reader));

      List<IImageTransformParameters<ISpatialImageTransform>> spatial = null; // Except Bounds
      List<IImageTransformParameters<IAffineImageTransform>>  affine  = null;
      List<IImageTransformParameters<IColorImageTransform>>   color   = null;

      IImageTransformParameters<ISpatialImageTransform>       bounds  = null;

      // Holds every descriptor read so far across all three kinds; it drives both duplicate
      // detection and which mandatory defaults get filled in afterwards.
      HashSet<object> loadedDescriptors = new HashSet<object>();

      // Spatial transforms

      IObjectStorageReader spatialReader = reader.TryGetChildStorage("Spatial");

      // A missing "Spatial" child is accepted; the spatial, affine and bounds slots then hold only
      // mandatory defaults.
      if (spatialReader != null)
      {
        foreach (IObjectStorageReader childReader in spatialReader.GetChildStorages())
        {
          switch (childReader.Name)
          {
            // This child is a container, not a transform; its own children are the affine
            // transform entries.
            case "Affine":
            {
              foreach (IObjectStorageReader affineChildReader in childReader.GetChildStorages())
              {
                ITransformParametersDescriptor<IAffineImageTransform> affineDescriptor = this.Repository.TryFindAffineParametersDescriptor(affineChildReader.Name);

                if (affineDescriptor != null)
                {
                  // Loaded before the repeat test, so when the entry turns out to be a dropped
                  // repeat, the loaded result is discarded.
                  IImageTransformParameters<IAffineImageTransform> affineItem = affineDescriptor.Serializer.Load(affineChildReader);

                  // HashSet.Add returns false for an already-seen descriptor; the entry is dropped
                  // only if that descriptor is also SingleInstance, otherwise repeats are kept in
                  // file order.
                  if (!loadedDescriptors.Add(affineDescriptor) && (affineDescriptor.Flags & TransformParametersDescriptorFlags.SingleInstance) == TransformParametersDescriptorFlags.SingleInstance)
                  {
                    Tracing.Tracer?.Write($"Transform '{affineDescriptor.TransformName}' parameters are specified in configuration more than once; extra specifications will be dropped.");
                  }
                  else
                  {
                    if (affine == null)
                    {
                      affine = new List<IImageTransformParameters<IAffineImageTransform>>();
                    }

                    affine.Add(affineItem);
                  }
                }
                else
                {
                  // Unknown names are skipped rather than fatal, so a stored entry for an
                  // unregistered transform is logged here and is not written again by Save.
                  Tracing.Tracer?.Write($"Unknown affine transform '{affineChildReader.Name}' found in configuration, specification dropped.");
                }
              }

              continue;
            }

            // Only the first Bounds child that loads is used; once bounds is set, later Bounds
            // children are skipped without a trace message.
            case "Bounds":
            {
              if (bounds != null)
              {
                continue;
              }

              // Looked up among the spatial descriptors by the child's name, which is "Bounds"
              // here.
              ITransformParametersDescriptor<ISpatialImageTransform> spatialDescriptorNow = this.Repository.TryFindSpatialParametersDescriptor(childReader.Name);

              if (spatialDescriptorNow != null)
              {
                if (loadedDescriptors.Add(spatialDescriptorNow) || (spatialDescriptorNow.Flags & TransformParametersDescriptorFlags.SingleInstance) != TransformParametersDescriptorFlags.SingleInstance)
                {
                  // Assigned, not appended: bounds is a single slot outside the spatial list.
                  bounds = spatialDescriptorNow.Serializer.Load(childReader);
                }
                else
                {
                  Tracing.Tracer?.Write($"Transform '{spatialDescriptorNow.TransformName}' parameters are specified in configuration more than once; extra specifications will be dropped.");
                }
              }
              else
              {
                Tracing.Tracer?.Write($"Unknown spatial transform '{childReader.Name}' found in configuration, specification dropped.");
              }

              continue;
            }

            default:
            {
              // Any other child name is treated as a spatial transform and resolved through the
              // spatial registry.
              ITransformParametersDescriptor<ISpatialImageTransform> spatialDescriptor = this.Repository.TryFindSpatialParametersDescriptor(childReader.Name);

              if (spatialDescriptor != null)
              {
                // Here the repeat test runs first, so a dropped repeat is never deserialized.
                if (loadedDescriptors.Add(spatialDescriptor) || (spatialDescriptor.Flags & TransformParametersDescriptorFlags.SingleInstance) != TransformParametersDescriptorFlags.SingleInstance)
                {
                  IImageTransformParameters<ISpatialImageTransform> spatialItem = spatialDescriptor.Serializer.Load(childReader);

                  if (spatial == null)
                  {
                    spatial = new List<IImageTransformParameters<ISpatialImageTransform>>();
                  }

                  spatial.Add(spatialItem);
                }
                else
                {
                  Tracing.Tracer?.Write($"Transform '{spatialDescriptor.TransformName}' parameters are specified in configuration more than once; extra specifications will be dropped.");
                }
              }
              else
              {
                Tracing.Tracer?.Write($"Unknown spatial transform '{childReader.Name}' found in configuration, specification dropped.");
              }

              continue;
            }
          }
        }
      }

      // Color transforms

      IObjectStorageReader colorReader = reader.TryGetChildStorage("Color");

      // Color entries sit directly under "Color", with no container level.
      if (colorReader != null)
      {
        foreach (IObjectStorageReader childReader in colorReader.GetChildStorages())
        {
          ITransformParametersDescriptor<IColorImageTransform> colorDescriptor = this.Repository.TryFindColorParametersDescriptor(childReader.Name);

          if (colorDescriptor != null)
          {
            // Same rule as for affine entries: a repeat is dropped only for SingleInstance
            // descriptors, but here the test comes before loading.
            if (!loadedDescriptors.Add(colorDescriptor) && (colorDescriptor.Flags & TransformParametersDescriptorFlags.SingleInstance) == TransformParametersDescriptorFlags.SingleInstance)
            {
              Tracing.Tracer?.Write($"Transform '{colorDescriptor.TransformName}' parameters are specified in configuration more than once; extra specifications will be dropped.");
            }
            else
            {
              IImageTransformParameters<IColorImageTransform> colorItem = colorDescriptor.Serializer.Load(childReader);

              if (color == null)
              {
                color = new List<IImageTransformParameters<IColorImageTransform>>();
              }

              color.Add(colorItem);
            }
          }
          else
          {
            Tracing.Tracer?.Write($"Unknown color transform '{childReader.Name}' found in configuration, specification dropped.");
          }
        }
      }

      // Construct default parameters

      // Spatial Transforms

      if (this.Repository.SpatialTransforms != null)
      {
        // Defaults are appended after everything read from storage, in repository order. For
        // example, if storage holds just one mandatory spatial transform, the list ends with that
        // loaded set followed by the defaults of the other mandatory spatial transforms.
        foreach (ITransformParametersDescriptor<ISpatialImageTransform> descriptor in this.Repository.SpatialTransforms)
        {
          // Only descriptors that were never read and are flagged Mandatory get a default; an
          // optional transform missing from storage stays absent.
          if (!loadedDescriptors.Contains(descriptor) && (descriptor.Flags & TransformParametersDescriptorFlags.Mandatory) == TransformParametersDescriptorFlags.Mandatory)
          {
            // With the shown repository names are unique, so reaching here means no Bounds entry
            // was read, and this fills an empty slot.
            if (descriptor.TransformName == "Bounds")
            {
              bounds = descriptor.Defaults;
            }
            else
            {
              if (spatial == null)
              {
                spatial = new List<IImageTransformParameters<ISpatialImageTransform>>();
              }

              spatial.Add(descriptor.Defaults);
            }
          }
        }
      }

      // Affine transforms

      if (this.Repository.AffineTransforms != null)
      {
        foreach (ITransformParametersDescriptor<IAffineImageTransform> descriptor in this.Repository.AffineTransforms)
        {
          // Affine defaults follow the same rule and are appended after the affine sets read from
          // storage.
          if (!loadedDescriptors.Contains(descriptor) && (descriptor.Flags & TransformParametersDescriptorFlags.Mandatory) == TransformParametersDescriptorFlags.Mandatory)
          {
            if (affine == null)
            {
              affine = new List<IImageTransformParameters<IAffineImageTransform>>();
            }

            affine.Add(descriptor.Defaults);
          }
        }
      }

      // Color transforms

      if (this.Repository.ColorTransforms != null)
      {
        foreach (ITransformParametersDescriptor<IColorImageTransform> descriptor in this.Repository.ColorTransforms)
        {
          if (!loadedDescriptors.Contains(descriptor) && (descriptor.Flags & TransformParametersDescriptorFlags.Mandatory) == TransformParametersDescriptorFlags.Mandatory)
          {
            if (color == null)
            {
              color = new List<IImageTransformParameters<IColorImageTransform>>();
            }

            color.Add(descriptor.Defaults);
          }
        }
      }

      // Lists stay null for kinds with nothing read and no mandatory defaults.
      return new ImageTransformParameters(spatial, affine, color, bounds);
    }

    /// <summary>
    /// Writes the "Spatial" node in this order: the spatial sets, then one "Affine" container, then
    /// the Bounds entry. Load accepts these children in any order.
    /// </summary>
    public void Save(ImageTransformParameters parameters, IObjectStorageWriter writer)
    {
      Verify.Argument.IsNotNull(parameters, nameof(parameters));
      Verify.Argument.IsNotNull(writer,     nameof(writer));

      // Spatial transforms

      if (parameters.SpatialTransforms?.Count > 0 || parameters.AffineTransforms?.Count > 0 || parameters.Bounds != null)
      {
        // Opened whenever the condition above holds; a spatial list holding only null entries
        // still opens it and yields an empty node.
        IObjectStorageWriter spatialWriter = writer.BeginChildObject("Spatial");

        if (parameters.SpatialTransforms?.Count > 0)
        {
          foreach (IImageTransformParameters<ISpatialImageTransform> parameterSet in parameters.SpatialTransforms)
          {
            if (parameterSet != null)
            {
              // Looked up by the set's own TransformName; the descriptor's serializer casts the
              // set to the concrete class it was registered with.
              ITransformParametersDescriptor<ISpatialImageTransform> descriptor = this.Repository.TryFindSpatialParametersDescriptor(parameterSet.TransformName);

              if (descriptor != null)
              {
                IObjectStorageWriter childWriter = spatialWriter.BeginChildObject(parameterSet.TransformName);

                descriptor.Serializer.Save(parameterSet, childWriter);

                // Each child is closed on the same writer that opened it, which keeps the begin
                // and end calls nested.
                spatialWriter.EndChildObject(childWriter);
              }
              else
              {
                Tracing.Tracer?.Write($"Spatial transform '{parameterSet.TransformName}' has no registered descriptor and will not be saved to configuration.");
              }
            }
          }
        }

        if (parameters.AffineTransforms?.Count > 0)
        {
          // Created whenever the affine list is non-empty, even if every entry is null or
          // unregistered.
          IObjectStorageWriter affineWriter = spatialWriter.BeginChildObject("Affine");

          foreach (IImageTransformParameters<IAffineImageTransform> parameterSet in parameters.AffineTransforms)
          {
            if (parameterSet != null)
            {
              ITransformParametersDescriptor<IAffineImageTransform> descriptor = this.Repository.TryFindAffineParametersDescriptor(parameterSet.TransformName);

              if (descriptor != null)
              {
                IObjectStorageWriter childWriter = affineWriter.BeginChildObject(parameterSet.TransformName);

                descriptor.Serializer.Save(parameterSet, childWriter);

                affineWriter.EndChildObject(childWriter);
              }
              else
              {
                Tracing.Tracer?.Write($"Affine transform '{parameterSet.TransformName}' has no registered descriptor and will not be saved to configuration.");
              }
            }
          }

          spatialWriter.EndChildObject(affineWriter);
        }

        // Written as a sibling named by its TransformName; Load puts it back in the bounds slot
        // only when that name is "Bounds", and otherwise into the spatial list.
        if (parameters.Bounds != null)
        {
          ITransformParametersDescriptor<ISpatialImageTransform> descriptor = this.Repository.TryFindSpatialParametersDescriptor(parameters.Bounds.TransformName);

          if (descriptor != null)
          {
            IObjectStorageWriter childWriter = spatialWriter.BeginChildObject(parameters.Bounds.TransformName);

            descriptor.Serializer.Save(parameters.Bounds, childWriter);

            spatialWriter.EndChildObject(childWriter);
          }
          else
          {
            Tracing.Tracer?.Write($"Spatial transform '{parameters.Bounds.TransformName}' has no registered descriptor and will not be saved to configuration.");
          }
        }

        // Closed after all three groups, so the affine container and the Bounds entry stay inside
        // "Spatial".
        writer.EndChildObject(spatialWriter);
      }

      // Color transforms

      if (parameters.ColorTransforms?.Count > 0)
      {
        // Color sets go directly under "Color", matching how Load reads them.
        IObjectStorageWriter colorWriter = writer.BeginChildObject("Color");

        foreach (IImageTransformParameters<IColorImageTransform> parameterSet in parameters.ColorTransforms)
        {
          if (parameterSet != null)
          {
            ITransformParametersDescriptor<IColorImageTransform> descriptor = this.Repository.TryFindColorParametersDescriptor(parameterSet.TransformName);

            if (descriptor != null)
            {
              IObjectStorageWriter childWriter = colorWriter.BeginChildObject(parameterSet.TransformName);

              descriptor.Serializer.Save(parameterSet, childWriter);

              colorWriter.EndChildObject(childWriter);
            }
            else
            {
              Tracing.Tracer?.Write($"Color transform '{parameterSet.TransformName}' has no registered descriptor and will not be saved to configuration.");
            }
          }
        }

        writer.EndChildObject(colorWriter);
      }
    }

    #endregion
  }

}
