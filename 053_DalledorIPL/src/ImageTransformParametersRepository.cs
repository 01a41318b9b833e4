/*
 * Keeps the registered parameter descriptors for three kinds of image transform: spatial, affine
 * and color. Each kind has a list, which keeps registration order for enumeration, and a
 * dictionary keyed by the defaults' TransformName for lookup; each Register method fills both. A
 * descriptor pairs a name, flags and default parameters with a serializer adapted from the
 * concrete parameter class to the kind's interface. Callers can therefore load and save any
 * transform of a kind without knowing its class. The default instance registers eight transforms,
 * all flagged SingleInstance and Mandatory.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.IPL
{
  public class ImageTransformParametersRepository : IImageTransformParametersRepository
  {
    #region Default Instance

    /// <summary>
    /// Built once when the type is first used and shared by every caller, including
    /// ImageTransformParametersSerializer.Default.
    /// </summary>
    public static IImageTransformParametersRepository Default { get; } = CreateDefaultRepository();

    /// <summary>
    /// Registration order here becomes the order of the repository lists, which decides where
    /// default parameter sets appear when defaults are filled in.
    /// </summary>
    private static ImageTransformParametersRepository CreateDefaultRepository()
    {
      ImageTransformParametersRepository repository = new ImageTransformParametersRepository();

      // Spatial transforms

      repository.RegisterSpatial(
        serializer: CorrectDistortionImageTransformParameters.Serializer,
        defaults: CorrectDistortionImageTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      repository.RegisterSpatial(
        serializer: VerticalPerspectiveTransformParameters.Serializer,
        defaults: VerticalPerspectiveTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      repository.RegisterSpatial(
        serializer: HorizontalPerspectiveTransformParameters.Serializer,
        defaults: HorizontalPerspectiveTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      // The spatial descriptor whose TransformName is "Bounds" is kept apart from the other
      // spatial transforms by the code that builds parameter sets.
      repository.RegisterSpatial(
        serializer: BoundsImageTransformParameters.Serializer,
        defaults: BoundsImageTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      // Affine transforms

      repository.RegisterAffine(
        serializer: RotateImageTransformParameters.Serializer,
        defaults: RotateImageTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      repository.RegisterAffine(
        serializer: ScaleImageTransformParameters.Serializer,
        defaults: ScaleImageTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      repository.RegisterAffine(
        serializer: ShearImageTransformParameters.Serializer,
        defaults: ShearImageTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      // Color transforms

      repository.RegisterColor(
        serializer: LinearContrastTransformParameters.Serializer,
        defaults: LinearContrastTransformParameters.Defaults,
        flags: TransformParametersDescriptorFlags.SingleInstance | TransformParametersDescriptorFlags.Mandatory
        );

      return repository;
    }

    #endregion

    #region Internal Types

    /// <summary>
    /// TParameters is the concrete parameter class and TTransform the transform kind; the
    /// constraint lets a TParameters value be returned wherever the kind's parameter interface is
    /// expected.
    /// </summary>
    private class TransformDescriptorImpl<TParameters, TTransform> : ITransformParametersDescriptor<TTransform> where TParameters : class, IImageTransformParameters<TTransform>
    {
      #region Construction

      public TransformDescriptorImpl(
        string name,
        AppServices.IParametersSerializer<TParameters> serializer,
        TParameters defaults,
        TransformParametersDescriptorFlags flags
        )
      {
        this.TransformName = name;
        // Wrapped so the descriptor exposes a serializer over the kind's interface rather than
        // over TParameters.
        this.Serializer    = new SerializerWrapper(serializer);
        // The same defaults object is returned to every caller of Defaults, so every parameter set
        // built from defaults shares it.
        this.Defaults      = defaults;
        this.Flags         = flags;
      }

      #endregion

      #region ITransformParametersDescriptor<TTransform> Members

      /// <summary>
      /// TransformName is the key under which the descriptor was registered and the child name that
      /// the serializer reads and writes.
      /// </summary>
      public string                                                 TransformName { get; }
      /// <summary>
      /// Consumers test these bits individually: Mandatory adds defaults when a setting is absent,
      /// and SingleInstance drops repeats on load.
      /// </summary>
      public TransformParametersDescriptorFlags                     Flags { get; }
      public AppServices.IParametersSerializer<IImageTransformParameters<TTransform>> Serializer { get; }
      public IImageTransformParameters<TTransform>                  Defaults { get; }

      #endregion

      #region Serializer Wrapper

      /// <summary>
      /// Forwards Load and Save to the typed serializer captured at registration.
      /// </summary>
      private sealed class SerializerWrapper : AppServices.IParametersSerializer<IImageTransformParameters<TTransform>>
      {
        #region Construction

        public SerializerWrapper(AppServices.IParametersSerializer<TParameters> serializer)
        {
          this.Serializer = serializer;
        }

        #endregion

        #region Properties

        [NotNull]
        private AppServices.IParametersSerializer<TParameters> Serializer { get; }

        #endregion

        #region IParametersSerializer<IImageTransformParameters<TTransform>> Members

        public IImageTransformParameters<TTransform> Load(Storage.IObjectStorageReader reader)
        {
          // No cast is needed on load, since every TParameters is an
          // IImageTransformParameters<TTransform>.
          return this.Serializer.Load(reader);
        }

        public void Save(IImageTransformParameters<TTransform> parameters, Storage.IObjectStorageWriter writer)
        {
          // The cast throws InvalidCastException when handed parameters of another class, even if
          // their TransformName matches this descriptor.
          this.Serializer.Save((TParameters) parameters, writer);
        }

        #endregion
      }

      #endregion
    }

    #endregion

    #region Spatial Transforms

    /// <summary>
    /// The lists keep registration order, and the matching dictionaries give lookup by name. Only
    /// the Register methods change each pair, and they change both parts together.
    /// </summary>
    private readonly List<ITransformParametersDescriptor<ISpatialImageTransform>> _spatialList = new List<ITransformParametersDescriptor<ISpatialImageTransform>>();

    private readonly Dictionary<string, ITransformParametersDescriptor<ISpatialImageTransform>> _spatialLookup = new Dictionary<string, ITransformParametersDescriptor<ISpatialImageTransform>>();

    #endregion

    #region Affine Transforms

    private readonly List<ITransformParametersDescriptor<IAffineImageTransform>> _affineList = new List<ITransformParametersDescriptor<IAffineImageTransform>>();

    private readonly Dictionary<string, ITransformParametersDescriptor<IAffineImageTransform>> _affineLookup = new Dictionary<string, ITransformParametersDescriptor<IAffineImageTransform>>();

    #endregion

    #region Color Transforms

    private readonly List<ITransformParametersDescriptor<IColorImageTransform>> _colorList = new List<ITransformParametersDescriptor<IColorImageTransform>>();

    private readonly Dictionary<string, ITransformParametersDescriptor<IColorImageTransform>> _colorLookup = new Dictionary<string, ITransformParametersDescriptor<IColorImageTransform>>();

    #endregion

    #region IImageTransformParametersRepository Members

    public IReadOnlyList<ITransformParametersDescriptor<ISpatialImageTransform>> SpatialTransforms => _spatialList;
    public IReadOnlyList<ITransformParametersDescriptor<IAffineImageTransform>>  AffineTransforms => _affineList;
    public IReadOnlyList<ITransformParametersDescriptor<IColorImageTransform>>   ColorTransforms => _colorList;

    public ITransformParametersDescriptor<IAffineImageTransform> TryFindAffineParametersDescriptor(string name)
    {
      // Returns null for an unregistered name; the dictionary throws ArgumentNullException when
      // name is null.
      return _affineLookup.TryGetValue(name, out var descriptor) ? descriptor : null;
    }

    public ITransformParametersDescriptor<ISpatialImageTransform> TryFindSpatialParametersDescriptor(string name)
    {
      return _spatialLookup.TryGetValue(name, out var descriptor) ? descriptor : null;
    }

    public ITransformParametersDescriptor<IColorImageTransform> TryFindColorParametersDescriptor(string name)
    {
      return _colorLookup.TryGetValue(name, out var descriptor) ? descriptor : null;
    }

    /// <summary>
    /// The descriptor's name comes from defaults.TransformName, not from the serializer, so the
    /// defaults object decides the lookup key.
    /// </summary>
    public void RegisterSpatial<T>(AppServices.IParametersSerializer<T> serializer, T defaults, TransformParametersDescriptorFlags flags = TransformParametersDescriptorFlags.None)
      where T : class, IImageTransformParameters<ISpatialImageTransform>
    {
      Verify.Argument.IsNotNull(serializer, nameof(serializer));
      Verify.Argument.IsNotNull(defaults,   nameof(defaults));

      string name = defaults.TransformName;

      TransformDescriptorImpl<T, ISpatialImageTransform> descriptor = new TransformDescriptorImpl<T, ISpatialImageTransform>(name, serializer, defaults, flags);

      // Dictionary.Add throws ArgumentException on a repeated name before the list is touched, so
      // a duplicate registration leaves list and dictionary in step.
      _spatialLookup.Add(name, descriptor);
      _spatialList  .Add(descriptor);
    }

    /// <summary>
    /// Same rules as RegisterSpatial, for the affine kind: the name comes from defaults, and a
    /// repeated name throws before the list changes.
    /// </summary>
    public void RegisterAffine<T>(AppServices.IParametersSerializer<T> serializer, T defaults, TransformParametersDescriptorFlags flags = TransformParametersDescriptorFlags.None)
      where T : class, IImageTransformParameters<IAffineImageTransform>
    {
      Verify.Argument.IsNotNull(serializer, nameof(serializer));
      Verify.Argument.IsNotNull(defaults,   nameof(defaults));

      string name = defaults.TransformName;

      TransformDescriptorImpl<T, IAffineImageTransform> descriptor = new TransformDescriptorImpl<T, IAffineImageTransform>(name, serializer, defaults, flags);

      _affineLookup.Add(name, descriptor);
      _affineList  .Add(descriptor);
    }

    /// <summary>
    /// Same rules again, for the color kind.
    /// </summary>
    public void RegisterColor<T>(AppServices.IParametersSerializer<T> serializer, T defaults, TransformParametersDescriptorFlags flags = TransformParametersDescriptorFlags.None)
      where T : class, IImageTransformParameters<IColorImageTransform>
    {
      Verify.Argument.IsNotNull(serializer, nameof(serializer));
      Verify.Argument.IsNotNull(defaults,   nameof(defaults));

      string name = defaults.TransformName;

      TransformDescriptorImpl<T, IColorImageTransform> descriptor = new TransformDescriptorImpl<T, IColorImageTransform>(name, serializer, defaults, flags);

      _colorLookup.Add(name, descriptor);
      _colorList  .Add(descriptor);
    }

    #endregion
  }

}
