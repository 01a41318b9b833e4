/*
 * Creates pipeline phases on demand from one composite configuration and a set of model providers.
 * On the first TryCreatePhase it calls every overridable Create*Factory method once and caches the
 * non-null phase factories by the phase type they produce; later calls only look one up and ask it
 * for a phase. Phases that need OpenVino models get no factory when no OpenVino provider was
 * given, so TryCreatePhase returns null for them. Clone builds an independent factory over a copy
 * of the configuration.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.AppServices;
using Recar2.Algorithms.Modifiers;

namespace Recar2.Algorithms;

public class PPAPhasesFactory : IPPAPhasesFactory
{
  /// <summary>
  /// Built lazily in FindFactoryFor and never rebuilt, so Create*Factory overrides run on the first
  /// TryCreatePhase call, not during construction.
  /// </summary>
  private Dictionary<Type, object> _factoriesLookup;

  public PPAPhasesFactory(
    CompositeConfiguration configuration,
    IModelProvider modelProvider,
    IStencilWeightsProvider stencilWeightsProvider,
    IOpenVinoModelsProvider openVinoModelsProvider,
    KnownPlatesAlgorithm knownPlatesAlgorithm = null,
    IModifierDecisionProvider decisionModifierProvider = null)
  {
    // The OpenVino provider and the two trailing arguments are optional; the others must be
    // non-null.
    Verify.Argument.IsNotNull(configuration, nameof(configuration));
    Verify.Argument.IsNotNull(modelProvider, nameof(modelProvider));
    Verify.Argument.IsNotNull(stencilWeightsProvider, nameof(stencilWeightsProvider));

    Configuration = configuration;
    ModelProvider = modelProvider;
    StencilWeightsProvider = stencilWeightsProvider;
    OpenVinoModelsProvider = openVinoModelsProvider;
    KnownPlatesAlgorithm = knownPlatesAlgorithm;
    DecisionModifierProvider = decisionModifierProvider;
    // A DecisionBuilder exists only when modifiers are supplied, and it receives each modifier in
    // the provider's order; otherwise it stays null and null is passed to the decision phase
    // factory.
    if (decisionModifierProvider != null)
    {
      DecisionBuilder = new DecisionBuilder();
      foreach (IModifierDecision modifier in decisionModifierProvider.Modifiers)
        DecisionBuilder.RegistrationOfModifier(modifier);
    }
  }

  /// <summary> Клонирует фабрику с учетом перекрытий в конфиге </summary>
  /// <param name="configuration"> Перекрытый конфиг </param>
  public PPAPhasesFactory Clone(out CompositeConfiguration configuration)
  {
    // The clone's phase factories are built from this copy only on its first TryCreatePhase, so
    // the caller can change the copy through the out parameter before then.
    configuration = Configuration.Clone();
    // The decision modifier provider is passed on, so a clone builds its own DecisionBuilder.
    return new PPAPhasesFactory(configuration, ModelProvider, StencilWeightsProvider, OpenVinoModelsProvider,
      KnownPlatesAlgorithm, DecisionModifierProvider);
  }

  [NotNull]
  protected internal CompositeConfiguration Configuration { get; }

  // Провайдер инструментов принятия решения
  [CanBeNull]
  protected IModifierDecisionBuilder DecisionBuilder { get; }

  [CanBeNull]
  protected IModifierDecisionProvider DecisionModifierProvider { get; }

  [NotNull]
  protected IModelProvider ModelProvider { get; }

  [NotNull]
  protected IStencilWeightsProvider StencilWeightsProvider { get; }

  [CanBeNull]
  protected IOpenVinoModelsProvider OpenVinoModelsProvider { get; }

  [CanBeNull]
  protected KnownPlatesAlgorithm KnownPlatesAlgorithm { get; }

  public T TryCreatePhase<T>(string requester)
    where T : class, IPhase
  {
    // Returns null both when the phase type is unknown and when its factory was not created.
    IPhaseFactory<T> factory = FindFactoryFor<T>();
    return factory?.CreatePhase(requester);
  }

  /// <summary>
  /// The convenient algorithm factory combines three configuration sections: its own, the plate
  /// recognition one and the composite algorithm one.
  /// </summary>
  protected virtual IPhaseFactory<ConvenientAlgorithm> CreateConvenientPhaseFactory()
  {
    return new ConvenientAlgorithmFactory(Configuration.ConvenientAlgorithmConfiguration,
      Configuration.PlateRecognitionPhaseConfiguration, Configuration.CompositeAlgorithmConfiguration);
  }

  protected virtual IPhaseFactory<IMotionDetectionPhase> CreateMotionDetectionPhaseFactory()
  {
    return new MotionDetectionPhaseFactory(Configuration.MotionDetectionPhaseConfiguration);
  }

  protected virtual IPhaseFactory<IPlateLocalizationPhase> CreatePlateLocalizationPhaseFactory()
  {
    return new PlateLocalizationPhaseFactory(Configuration.PlateLocalizationPhaseConfiguration);
  }

  protected virtual IPhaseFactory<IPlateRecognitionPhase> CreatePlateRecognitionPhaseFactory()
  {
    return new PlateRecognitionPhaseFactory(Configuration.PlateRecognitionPhaseConfiguration, ModelProvider,
      StencilWeightsProvider);
  }

  protected virtual IPhaseFactory<IDecisionPhase> CreateDecisionPhaseFactory()
  {
    // Known plates and the decision builder may both be null here.
    return new DecisionPhaseFactory(Configuration.DecisionPhaseConfiguration, KnownPlatesAlgorithm, DecisionBuilder);
  }

  protected virtual IPhaseFactory<IVehicleTypeClassificationPhase> CreateVehicleTypeClassificationPhaseFactory()
  {
    // Returning null from this or any other Create method leaves that phase type unregistered,
    // which is also how an override can turn a phase off.
    return OpenVinoModelsProvider == null
      ? null
      : new VehicleTypeClassificationPhaseFactory(Configuration.VehicleTypeClassificationPhaseConfiguration,
        OpenVinoModelsProvider);
  }

  protected virtual IPhaseFactory<IYoloPlateDetectionPhase> CreateYoloPlateDetectionPhaseFactory()
  {
    return OpenVinoModelsProvider == null
      ? null
      : new YoloPlateDetectionPhaseFactory(Configuration.YoloPlateDetectionPhaseConfiguration, OpenVinoModelsProvider);
  }

  protected virtual IPhaseFactory<IPlateCornersDetectionPhase> CreatePlateCornersDetectionPhaseFactory()
  {
    return OpenVinoModelsProvider == null
      ? null
      : new PlateCornersDetectionPhaseFactory(Configuration.PlateCornersDetectionPhaseConfiguration,
        OpenVinoModelsProvider);
  }

  protected virtual IPhaseFactory<ILprNetPhase> CreateLprNetPhaseFactory()
  {
    // The LPRNet and special transport factories need only the models provider and take no
    // configuration section.
    return OpenVinoModelsProvider == null
      ? null
      : new LprNetPhaseFactory(OpenVinoModelsProvider);
  }

  protected virtual IPhaseFactory<ISpecialTransportClassifyPhase> CreateSpecialTransportClassifyFactory()
  {
    return OpenVinoModelsProvider == null
      ? null
      : new SpecialTransportClassifyFactory(OpenVinoModelsProvider);
  }

  protected virtual IPhaseFactory<IOpenVinoVehicleDetectionPhase> CreateOpenVinoVehicleDetectionFactory()
  {
    return OpenVinoModelsProvider == null
      ? null
      : new OpenVinoVehicleDetectorFactory(Configuration.OpenVinoVehicleDetectionAlgorithmConfiguration,
        OpenVinoModelsProvider);
  }

  private IPhaseFactory<T> FindFactoryFor<T>()
    where T : class, IPhase
  {
    // Every factory is created on the first call, whatever phase type was asked for, and later
    // calls reuse the same set.
    if (_factoriesLookup == null)
    {
      _factoriesLookup = new Dictionary<Type, object>();
      RegisterFactory<T, ConvenientAlgorithm>(CreateConvenientPhaseFactory());
      RegisterFactory<T, IMotionDetectionPhase>(CreateMotionDetectionPhaseFactory());
      RegisterFactory<T, IPlateLocalizationPhase>(CreatePlateLocalizationPhaseFactory());
      RegisterFactory<T, ILprNetPhase>(CreateLprNetPhaseFactory());
      RegisterFactory<T, IPlateRecognitionPhase>(CreatePlateRecognitionPhaseFactory());
      RegisterFactory<T, IDecisionPhase>(CreateDecisionPhaseFactory());
      RegisterFactory<T, IVehicleTypeClassificationPhase>(CreateVehicleTypeClassificationPhaseFactory());
      RegisterFactory<T, IYoloPlateDetectionPhase>(CreateYoloPlateDetectionPhaseFactory());
      RegisterFactory<T, IPlateCornersDetectionPhase>(CreatePlateCornersDetectionPhaseFactory());
      RegisterFactory<T, ISpecialTransportClassifyPhase>(CreateSpecialTransportClassifyFactory());
      RegisterFactory<T, IOpenVinoVehicleDetectionPhase>(CreateOpenVinoVehicleDetectionFactory());
    }

    // The lookup is keyed by the produced phase type, so the cast matches for every registered
    // entry.
    if (_factoriesLookup.TryGetValue(typeof(T), out object factory))
      return factory as IPhaseFactory<T>;

    return null;
  }

  private void RegisterFactory<T, V>(IPhaseFactory<V> factory)
    where T : class, IPhase
    where V : class, IPhase
  {
    // Null factories are skipped, so their phase types stay absent from the lookup.
    if (factory == null)
      return;

    // Keys are the produced phase types; Dictionary.Add would throw if two factories produced the
    // same type, and each type appears once above.
    _factoriesLookup.Add(typeof(V), factory);
  }
}
