/*
 * Holds the pipeline phases made for one requester. The constructor asks the factory for each
 * supported phase interface and keeps those that exist both in typed properties and in a lookup
 * keyed by that interface type. GetPhase reads the lookup, and Dispose disposes every registered
 * phase that is disposable. After Dispose the lookup is gone, so GetPhase returns null even though
 * the properties still hold their references.
 */
using System;
using System.Collections.Generic;
using Dalledor;

namespace Recar2.Algorithms;

public class PPAPhasesContainer : IPPAPhasesProvider, IDisposable
{
  public PPAPhasesContainer(IPPAPhasesFactory factory, string requester)
  {
    Verify.Argument.IsNotNull(factory, "factory");
    // Generic inference takes T from the property type, so each phase is keyed by its declared
    // interface; GetPhase must ask for that exact type, not for a concrete class.
    RegisterPhase(ConvenientAlgorithm = factory.TryCreatePhase<ConvenientAlgorithm>(requester));
    RegisterPhase(MotionDetectionPhase = factory.TryCreatePhase<IMotionDetectionPhase>(requester));
    RegisterPhase(PlateLocalizationPhase = factory.TryCreatePhase<IPlateLocalizationPhase>(requester));
    RegisterPhase(PlateRecognitionPhase = factory.TryCreatePhase<IPlateRecognitionPhase>(requester));
    RegisterPhase(DecisionPhase = factory.TryCreatePhase<IDecisionPhase>(requester));
    RegisterPhase(VehicleTypeClassifierPhase = factory.TryCreatePhase<IVehicleTypeClassificationPhase>(requester));
    RegisterPhase(YoloPlateDetectionPhase = factory.TryCreatePhase<IYoloPlateDetectionPhase>(requester));
    RegisterPhase(PlateCornersDetectionPhase = factory.TryCreatePhase<IPlateCornersDetectionPhase>(requester));
    RegisterPhase(LprNetPhase = factory.TryCreatePhase<ILprNetPhase>(requester));
    RegisterPhase(SpecialTransportClassifyPhase = factory.TryCreatePhase<ISpecialTransportClassifyPhase>(requester));
    RegisterPhase(OpenVinoVehicleDetectionPhase = factory.TryCreatePhase<IOpenVinoVehicleDetectionPhase>(requester));
  }

  [CanBeNull]
  public ConvenientAlgorithm ConvenientAlgorithm { get; }

  [CanBeNull]
  public IMotionDetectionPhase MotionDetectionPhase { get; }

  [CanBeNull]
  public IPlateLocalizationPhase PlateLocalizationPhase { get; }

  [CanBeNull]
  public IPlateRecognitionPhase PlateRecognitionPhase { get; }

  [CanBeNull]
  public IDecisionPhase DecisionPhase { get; }

  [CanBeNull]
  public IVehicleTypeClassificationPhase VehicleTypeClassifierPhase { get; }

  [CanBeNull]
  public IYoloPlateDetectionPhase YoloPlateDetectionPhase { get; }

  [CanBeNull]
  public IPlateCornersDetectionPhase PlateCornersDetectionPhase { get; }

  [CanBeNull]
  public ILprNetPhase LprNetPhase { get; }

  [CanBeNull]
  public ISpecialTransportClassifyPhase SpecialTransportClassifyPhase { get; }

  [CanBeNull]
  public IOpenVinoVehicleDetectionPhase OpenVinoVehicleDetectionPhase { get; }

  /// <summary>
  /// Set before the cleanup runs, so repeated Dispose calls do nothing.
  /// </summary>
  public bool IsDisposed { get; private set; }

  public void Dispose()
  {
    if (!IsDisposed)
    {
      IsDisposed = true;
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Stays null until the first non-null phase is registered; if every factory call returned null,
  /// it is never created.
  /// </summary>
  private Dictionary<Type, object> _lookup;

  protected virtual void Dispose(bool disposing)
  {
    // Dropping the lookup after disposal makes GetPhase return null for disposed phases.
    if (disposing && _lookup != null)
    {
      foreach (object value in _lookup.Values)
        (value as IDisposable)?.Dispose();

      _lookup = null;
    }
  }

  private void RegisterPhase<T>(T phase)
    where T : class, IPhase
  {
    // Phases the factory could not create are skipped and are not available through GetPhase.
    if (phase == null)
      return;

    if (_lookup == null)
      _lookup = new Dictionary<Type, object>();

    // Dictionary.Add throws on a repeated key, and each phase type is registered only once in the
    // constructor.
    _lookup.Add(typeof(T), phase);
  }

  [CanBeNull]
  public T GetPhase<T>()
    where T : class, IPhase
  {
    // The lookup is by exact type, so a phase registered under its interface is not found through
    // a base or derived type.
    if (_lookup != null && _lookup.TryGetValue(typeof(T), out object phase))
      return phase as T;

    return null;
  }
}
