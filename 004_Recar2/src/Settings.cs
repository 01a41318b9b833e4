/*
 * Exposes the system's settings built over a Kernel. Model lists and OpenVINO model descriptions
 * are read straight from the kernel on each access. Algorithm parameters go into a
 * SettingRepository, and per-channel VideoChannelSettings are cached by channel number. The
 * constructor calls RegisterSettings, which creates a new repository, registers the decision
 * helper's settings, clears each channel's namespace and builds settings for every kernel channel.
 * Apply pushes the cached channel settings first and then the OpenVINO model settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dalledor;
using Dalledor.Verify;

using Recar2.Core;
using Recar2.Models;

using OpenVinoModelsSettings = Recar2.Core.OpenVinoModelsSettings;

namespace Recar2;

/// <summary>
/// Настройки системы.
/// </summary>
public sealed class Settings
{
    /// <summary>
    /// Коллекция моделей car, car_plate, plate.
    /// </summary>
    public ModelCollection? Models
    {
        get
        {
            return _kernel.ModelsSettings.Models;
        }
    }

    /// <summary>
    /// Параметры загружаемых моделей для OpenVino inference engine.
    /// </summary>
    public OpenVinoModelsSettings OpenVinoModelsSettings => _kernel.OpenVinoModelsSettings;

    /// <summary>
    /// Looked up by fixed Id on every access with no caching. The result is null when no model has
    /// that Id, and the first match wins on duplicates.
    /// </summary>
    public OpenVinoModelInfo? VehicleDetectorModel => OpenVinoModelsSettings.OpenVinoModels.FirstOrDefault(x => x.Id == "VehicleDetector");

    public OpenVinoModelInfo? CornersDetectorModel => OpenVinoModelsSettings.OpenVinoModels.FirstOrDefault(x => x.Id == "CornersDetector");

    public OpenVinoModelInfo? PlateDetectorModel => OpenVinoModelsSettings.OpenVinoModels.FirstOrDefault(x => x.Id == "PlateDetector");

    public OpenVinoModelInfo? SpecialTransportModel => OpenVinoModelsSettings.OpenVinoModels.FirstOrDefault(x => x.Id == "SpecialTransportClassifier");

    public OpenVinoModelInfo? VehicleTypeModel => OpenVinoModelsSettings.OpenVinoModels.FirstOrDefault(x => x.Id == "VT");

    /// <summary>
    /// LPR models are searched in LprNetModels, not OpenVinoModels, using the constant Ids below.
    /// </summary>
    public OpenVinoModelInfo? LPR_CIS => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_CIS);
    public OpenVinoModelInfo? LPR_EU => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_EU);
    public OpenVinoModelInfo? LPR_HONKONG => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_HONKONG);
    public OpenVinoModelInfo? LPR_KZ => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_KZ);
    public OpenVinoModelInfo? LPR_MAROCCO => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_MAROCCO);
    public OpenVinoModelInfo? LPR_RU => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_RU);
    public OpenVinoModelInfo? LPR_RU_2L => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_RU_2L);
    public OpenVinoModelInfo? LPR_TH => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_TH);
    public OpenVinoModelInfo? LPR_CN => OpenVinoModelsSettings.LprNetModels.FirstOrDefault(x => x.Id == LprNetModelTypes.LPR_CN);

    /// <summary>
    /// Replaced on every RegisterSettings call, discarding everything registered before.
    /// </summary>
    internal Dalledor.Setup.Settings.SettingRepository Repository { get; private set; }

    /// <summary>
    /// Параметры канала.
    /// </summary>
    public VideoChannelSettings Channel(int channelNum)
    {
        // Rejects numbers the kernel does not know, even if they are still in the cache.
        Argument.IsTrue(_kernel.ChannelExists(channelNum), "VideoChannel not found.");
        // Repeat calls for the same channel return the same cached instance.
        if (_channelSettings.TryGetValue(channelNum, out var value))
            return value;

        // Single throws if no channel or several channels share this Id. New entries are built
        // with the repository current at this moment.
        value = new VideoChannelSettings(_kernel.VideoChannels.Single(c => c.Id == channelNum), Repository);
        _channelSettings.Add(channelNum, value);
        return value;
    }

    public void Apply()
    {
        foreach (var cs in _channelSettings.Values)
            cs.Apply();

        _kernel.OpenVinoModelsSettings.Apply();
    }

    /// <summary>
    /// Only channel settings are reset; OpenVINO model settings are left as they are.
    /// </summary>
    public void SetDefaults()
    {
        foreach (var cs in _channelSettings.Values)
            cs.SetDefaults();
    }

    /// <summary>
    /// Параметры алгоритмов ядра.
    /// </summary>
    [Obsolete]
    public object? this[string nspace, string name]
    {
        // Example: ["Kernel.Algorithms.X", "Y"] reads the setting Y registered for an algorithm
        // type named X.
        get
        {
            return ((Dalledor.Setup.Settings.ISetting)Repository[nspace, name]).GetValue();
        }
        set
        {
            ((Dalledor.Setup.Settings.ISetting)Repository[nspace, name]).SetValue(value);
        }
    }

    internal Settings(Core.Kernel kernel)
    {
        Argument.IsNotNull(kernel);
        _kernel = kernel;
        // Registration runs here, so Repository and the channel cache are filled before any member
        // can use them.
        RegisterSettings();
    }

    internal void RegisterSettings()
    {
        Repository = new Dalledor.Setup.Settings.SettingRepository();
        // A kernel without a decision helper contributes no algorithm settings.
        if (_kernel.DecisionHelper is not null)
        {
            RegisterAlgSettings(_kernel.DecisionHelper);
        }

        RegisterVideoChannels();

        // Clearing first drops channels no longer in the kernel and rebuilds the remaining ones
        // against the new repository.
        _channelSettings.Clear();
        foreach (var c in _kernel.VideoChannels)
            _ = Channel(c.Id);
    }

    private void RegisterVideoChannels()
    {
        foreach (var c in _kernel.VideoChannels)
        {
            RegisterChannelProcessUnitSettings(c);
        }
    }

    private void RegisterChannelProcessUnitSettings(Core.VideoChannel channel)
    {
        // Example: channel 3 gives "Kernel.VideoChannel3". Only parameters under this namespace
        // are removed here.
        var nspace = $"Kernel.VideoChannel{channel.Id}";
        try
        {
            Repository.UnregisterParameters(nspace);
        }
        catch (Exception e)
        {
            Log.Warn($"SettingRepository.UnregisterParameters('{nspace}')", e);
        }
    }

    private void RegisterAlgSettings(object alg, int channelNum)
    {
        // Any stops at the first setting yielded, but the settings are then created again by the
        // loop below.
        if (!SettingUtility.GetSettings(alg).Any())
            return;

        // Example: channel 2 with an algorithm of type Foo gives
        // "Kernel.VideoChannel2.ProcessUnit.Algorithms.Foo".
        var nspace = $"Kernel.VideoChannel{channelNum}.ProcessUnit.Algorithms.{alg.GetType().Name}";
        try
        {
            Repository.UnregisterParameters(nspace);
        }
        catch (Exception ex) when (!ex.IsCritical())
        {
            Log.Warn("UnregisterParameters fail.", ex);
        }

        foreach (var sett in SettingUtility.GetSettings(alg))
        {
            Repository.RegisterParameter(nspace, sett);
        }
    }

    private void RegisterAlgSettings(object alg)
    {
        // Only the runtime type's short name is used. Two types with the same name in different
        // namespaces would therefore register under one namespace.
        var nspace = $"Kernel.Algorithms.{alg.GetType().Name}";
        foreach (var sett in SettingUtility.GetSettings(alg))
            Repository.RegisterParameter(nspace, sett);
    }

    private void UnregisterVideoChannelProcessUnitSettings(Core.VideoChannel channel)
    {
        _ = channel.ProcessUnit;
        Repository.UnregisterParameters($"Kernel.VideoChannel{channel.Id}.ProcessUnit");
    }

    private void UnregisterSettings()
    {
        // ToArray takes a snapshot, so removing namespaces does not change the sequence being
        // enumerated. Each failure is logged and the loop continues.
        foreach (var ns in Repository.GetNamespaces().ToArray())
        {
            try
            {
                Repository.UnregisterParameters(ns);
            }
            catch (Exception ex)
            {
                Log.Warn($"SettingRepository.UnregisterParameters('{ns}') failed.", ex);
            }
        }
    }

    /// <summary>
    /// These Ids are matched against the Id of each entry in LprNetModels.
    /// </summary>
    private static class LprNetModelTypes
    {
        public const string LPR_CIS = "LPR_CIS";
        public const string LPR_EU = "LPR_EU";
        public const string LPR_HONKONG = "LPR_HONKONG";
        public const string LPR_KZ = "LPR_KZ";
        public const string LPR_MAROCCO = "LPR_MAROCCO";
        public const string LPR_RU = "LPR_RU";
        public const string LPR_RU_2L = "LPR_RU_2L";
        public const string LPR_TH = "LPR_TH";
        public const string LPR_CN = "LPR_CN";
    }

    private readonly Core.Kernel _kernel;
    private readonly Dictionary<int, VideoChannelSettings> _channelSettings = [];

    private static readonly Dalledor.Diagnostics.Logs.ILog Log = Dalledor.Diagnostics.Logs.LogManager.GetCurrentClassLog();
}
