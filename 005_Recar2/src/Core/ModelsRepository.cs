/*
 * Builds the plate and OpenVINO model sets from recar2.models.dll and loads them into memory on
 * request. The constructor keeps only descriptions the principal permits, sets default enablement,
 * and wraps each list in a settings object. Nothing is loaded here: calling Apply on either
 * settings object runs LoadModels or LoadOpenVinoModels, which read the same ModelInfo and
 * OpenVinoModelInfo objects the settings edited. Until LoadModels has run, PlateModels is empty,
 * NoiseModelData is null and the stencil weight map is null, so callers must set settings and
 * apply them before recognition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Recar2.Algorithms;
using Dalledor;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Recar2.Models;

namespace Recar2.Core
{
    using IStencilWeightsProvider = Recar2.Algorithms.IStencilWeightsProvider;
    using PlateStencilData = Recar2.Algorithms.PlateStencilData;

    /// <summary>
    /// Репозиторий моделей.
    /// </summary>
    public sealed class ModelsRepository : IModelProvider, IStencilWeightsProvider, IOpenVinoModelsProvider
    {
        /// <summary>
        /// Возвращает подсистему журналирования.
        /// </summary>
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        
        /// <summary>
        /// This same list instance is handed to ModelCollection, which stores it without copying,
        /// so changes made through Settings act on these ModelInfo objects.
        /// </summary>
        private readonly List<ModelInfo> _models = new List<ModelInfo>();

        private readonly List<OpenVinoModelInfo> _openVinoModels = new List<OpenVinoModelInfo>();

        /// <summary>
        /// Replaced as a whole by LoadModels rather than changed in place, so a caller already
        /// enumerating PlateModels keeps the previous array.
        /// </summary>
        private Model[] _activeModels;
        private readonly MathModelDescription _noiseModelDescription;
        /// <summary>
        /// Null until ApplyStencilWeights first runs, and IStencilWeightsProvider.Weights returns
        /// it as it is.
        /// </summary>
        private Dictionary<PlateStencilData, double> _stencilWeights;

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ModelsRepository"/>, загружающий данные из указанного каталога.
        /// </summary>
        /// <param name="decoder">Декодер моделей.</param>
        /// <param name="modelPrincipal">Объект проверки прав доступа пользователей к различным электронным моделям</param>
        /// <param name="modelsDirectory">
        /// Путь к каталогу, содержащему модели.
        /// Если null, моделями считается содержимое каталога, из которого выполняется текущая сборка.
        /// </param>
        public ModelsRepository(IDecoder decoder, IModelPrincipal modelPrincipal, string modelsDirectory = null)
        {
            Verify.Argument.IsNotNull(decoder, nameof(decoder));
            Verify.Argument.IsNotNull(modelPrincipal, nameof(modelPrincipal));
            // Both loaders read descriptions from the one container opened over the models
            // assembly.
            var modelResourcesContainer = GetModelResourcesContainer(modelsDirectory);
            var loader = new ModelsLoader(modelResourcesContainer, decoder);
            var modelOpenVinoLoader = new OpenVinoModelLoader(modelResourcesContainer, decoder);
            _activeModels = Preallocated<Model>.EmptyArray;
            
            // The noise model is required; only its description is kept here, and LoadModels loads
            // it on first use.
            _noiseModelDescription = loader.MathModelDescriptions.FirstOrDefault(d => d.Id == "noise");
            if (_noiseModelDescription == null)
                throw new InvalidOperationException("Model 'noise' not found.");
            foreach (var desc in loader.ModelDescriptions)
            {
                // Descriptions without permission are never listed, so ModelsSettings.Load
                // silently skips their saved ids.
                if (modelPrincipal.HasPermissionFor(desc))
                {
                    Log.DebugFormat("Model detected: {0}.", desc);

                    var info = new ModelInfo(desc);
                    _models.Add(info);
                }
            }
            // At least one permitted plate model is required, whereas the OpenVINO list may end up
            // empty.
            if (!_models.Any())
                throw new InvalidOperationException("No plate models or stencils loaded.");

            // Defaults are set before the settings object exists, so a later Settings.Load
            // overrides them.
            LoadDefaults();
            Settings = new ModelsSettings(new ModelCollection(_models));
            Settings.ApplyRequired += SettingsOnApplyRequired;

            // A loader with no OpenVINO descriptions yields null here, which leaves the list
            // empty.
            if (modelOpenVinoLoader.ModelDescriptions != null)
            {
                foreach (var desc in modelOpenVinoLoader.ModelDescriptions)
                {
                    if (modelPrincipal.HasPermissionFor(desc))
                    {
                        Log.DebugFormat("OpenVINO model detected: {0}.", desc.Id);
                        
                        var info = new OpenVinoModelInfo(desc);
                        _openVinoModels.Add(info);
                    }
                }
            }

            LoadOpenVinoDefault();
            OpenVinoModelsSettings = new OpenVinoModelsSettings(new OpenVinoModelCollection(_openVinoModels));
            OpenVinoModelsSettings.ApplyRequired += OpenVinoModelsSettingsOnApplyRequired;
        }

        private void SettingsOnApplyRequired(object sender, EventArgs e)
        {
            LoadModels();
        }
        private void OpenVinoModelsSettingsOnApplyRequired(object sender, EventArgs e)
        {
            LoadOpenVinoModels();
        }

        /// <summary>
        /// Возвращает коллекцию загруженных моделей.
        /// </summary>
        public IEnumerable<Model> PlateModels => _activeModels;

        /// <summary>
        /// Возвращает загруженную модель шума.
        /// </summary>
        public Dalledor.Modeling.Model NoiseModelData { get; private set; }

        /// <summary>
        /// Возвращает параметры взвешивания моделей.
        /// </summary>
        public ModelsSettings Settings { get; }
        
        /// <summary>
        /// Возвращает параметры OpenVINO моделей.
        /// </summary>
        public OpenVinoModelsSettings OpenVinoModelsSettings { get; }

        /// <inheritdoc />
        IReadOnlyDictionary<PlateStencilData, double> IStencilWeightsProvider.Weights => _stencilWeights;

        /// <summary>
        /// Возвращает модель с указанным идентификатором.
        /// </summary>
        public OpenVinoModel GetModel(string id)
        {
            // Returns null both for an unknown id and for a known model that has not been loaded
            // yet.
            return _openVinoModels.FirstOrDefault(x => x.Id == id)?.Model;
        }

        /// <summary>
        /// Возвращает коллекцию всех моделей.
        /// </summary>
        public IEnumerable<OpenVinoModel> GetModels()
        {
            // The list can contain null entries for models that have not been loaded.
            return _openVinoModels.Select(x => x.Model).ToList();
        }

        /// <summary>
        /// Возвращает id всех моделей.
        /// </summary>
        public IEnumerable<string> GetIdModels()
        {
            return _openVinoModels.Select(x => x.Id).ToArray();
        }

        /// <summary>
        /// Возвращает вес модели с указанным идентификатором.
        /// </summary>
        public float GetWeight(string id)
        {
            // An unknown id gives weight 0, the same value the weights dictionary uses for
            // stencils of disabled models.
            return _openVinoModels.FirstOrDefault(x => x.Id == id)?.Weight ?? 0.0f;
        } 
        
        /// <inheritdoc />
        public bool IsDisposed { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            // Disposes every loaded model of both kinds and detaches from both settings events; a
            // second call does nothing.
            if (!IsDisposed)
            {
                foreach (var model in _openVinoModels)
                {
                    model.Model?.Dispose();
                }
                
                foreach (var model in _models)
                {
                    model.Model?.Dispose();
                }
                Settings.ApplyRequired -= SettingsOnApplyRequired;
                OpenVinoModelsSettings.ApplyRequired -= OpenVinoModelsSettingsOnApplyRequired;
            }
            
            IsDisposed = true;
        }
        
        private static IModelResourcesContainer GetModelResourcesContainer(string modelsDirectory = null)
        {
            // With no directory given, the DLL is looked up next to the executing assembly.
            return new AssemblyModelResourcesContainer(Assembly.LoadFile(Path.Combine(modelsDirectory ?? DirectoryNameGenerator.FromAssemblyLocation(Assembly.GetExecutingAssembly()), "recar2.models.dll")));
        }

        /// <summary>
        /// Задает модель, используемую по умолчанию.
        /// </summary>
        private void LoadDefaults()
        {
            // Picks the model with id "ru" if present, otherwise the first in the list; for [de,
            // ru, fr], first becomes de and then ru.
            ModelInfo first = null;
            foreach (var info in _models)
            {
                if (first == null || info.Id == "ru")
                    first = info;
            }
            // Exactly one model ends up enabled with priority 1; every other model is disabled
            // with priority 0.
            foreach (var info in _models)
            {
                if (info == first)
                {
                    info.IsEnabled = true;
                    info.Priority = 1;
                }
                else
                {
                    info.IsEnabled = false;
                    info.Priority = 0;
                }
            }
        }
        
        /// <summary>
        /// Задает параметры OpenVINO моделей по умолчанию.
        /// </summary>
        private void LoadOpenVinoDefault()
        {
            // Only the listed ids are switched on here; others keep whatever IsEnabled value they
            // already had. Every model gets weight 1.
            foreach (var info in _openVinoModels)
            {
                if (info.Id == "LPR_RU" || info.Id == "LPR_RU_2L" || 
                    info.Id == "CornersDetector" || info.Id == "PlateDetector" ||
                    info.Id == "SpecialTransportClassifier" || info.Id == "VehicleDetector")
                {
                    info.IsEnabled = true;
                }

                info.Weight = 1.0f;
            }

            // Guarantees that at least one model whose id contains "LPR" is enabled, by enabling
            // the first such model if none is; if no id contains "LPR", nothing changes.
            if (!_openVinoModels.Where(x => x.Id.Contains("LPR")).Any(x => x.IsEnabled))
            {
                var info = _openVinoModels.FirstOrDefault(x => x.Id.Contains("LPR"));
                if (info != null) info.IsEnabled = true;
            }
        }

        /// <summary>
        /// Загружает модели в память.
        /// </summary>
        public void LoadModels()
        {
            // The noise model is loaded once and then reused on later calls.
            if (NoiseModelData == null) NoiseModelData = _noiseModelDescription.Load();

            foreach (var info in _models)
            {
                var desc = info.Description;
                // Only enabled models not yet linked are loaded. A model disabled later stays in
                // memory but is left out of the active set below.
                if (info.IsEnabled && info.Model == null)
                {
                    Log.Info($"Loading model {desc}...");
                    try
                    {
                        info.LinkToModel(desc.Load());
                        Log.Info($"Model loaded: {info}.");
                    }
                    catch (Exception ex) when (!ex.IsCritical())
                    {
                        Log.Error($"Model '{info}' cannot be loaded", ex);
                        // A failed load disables the model, so later calls do not retry it and it
                        // is left out of the active set.
                        info.IsEnabled = false;
                    }
                }
            }

            // Higher priority comes first, and equal priorities keep list order; priorities 1 and
            // 3 give the priority 3 model first.
            _activeModels = _models.Where(m => m.IsEnabled && m.Model != null).OrderByDescending(m => m.Priority).Select(m => m.Model).ToArray();
            // The weights must be rebuilt after every load, because enablement or loading may have
            // changed.
            ApplyStencilWeights();
        }
        
        /// <summary>
        /// Загружает модели OpenVino в память.
        /// </summary>
        public void LoadOpenVinoModels()
        {
            foreach (var info in _openVinoModels)
            {
                var desc = info.Description;
                if (info.IsEnabled)
                {
                    // A 32-bit process returns from the whole method, skipping the remaining
                    // models, including disposing disabled ones.
                    if (IntPtr.Size < 8)
                    {
                        Log.Warn($"ModelsRepository.LoadOpenVinoModels can't load the OpenVinoModel because the arch is 'x86'. The OpenVinoModel is only supports 'x64'.");
                        return;
                    }
                    else
                    {
                        try
                        { 
                            Log.Info("Loading vehicle types model " + desc.Id + "...");
                            // A missing or disposed model is loaded and linked again; an already
                            // loaded one is deinitialized first, so each apply reinitializes it.
                            if (info.Model == null || info.Model.IsDisposed)
                                info.LinkToModel(desc.Load());
                            else
                                info.Model.Deinitialize();
                            
                            info.Model.Initialize();
                            Log.Info("Vehicle types model loaded: " + info.Id + ", version " + info.Model.Version + ".");
                        }
                        catch (Exception ex) when (!ex.IsCritical())
                        {
                            Log.Error($"Model '{info}' cannot be loaded", ex); 
                            info.IsEnabled = false;
                        }
                    }
                }
                else
                {
                    // A disabled model is disposed but stays linked; enabling it again makes the
                    // IsDisposed check above reload it.
                    info.Model?.Dispose();
                    Log.Warn($"ModelsRepository.LoadOpenVinoModels can't load the {info.Id} because this model is disabled for load.");
                }
            }
        }
        
        /// <summary>
        /// Применяет веса шаблонов загруженных моделей.
        /// </summary>
        public void ApplyStencilWeights()
        {
            // A new map is built and swapped in at the end, so readers of Weights never see a
            // half-filled dictionary.
            var map = new Dictionary<PlateStencilData, double>();
            foreach (var modelInfo in _models)
            {
                foreach (var stencilInfo in modelInfo.Stencils)
                {
                    // Stencils whose model was never linked have no data and are skipped entirely.
                    if (stencilInfo.Stencil != null)
                    {
                        // Add throws if two stencil entries compare equal as keys, so stencil data
                        // must be distinct across all models.
                        if (modelInfo.IsEnabled && modelInfo.Model != null)
                            map.Add(stencilInfo.Stencil, stencilInfo.Weight);
                        else
                            map.Add(stencilInfo.Stencil, 0); // модель выключена, но ее шаблоны все-равно нужно сохранить в словарь для правильного использования их в дочерних объектах
                    }
                }
            }
            _stencilWeights = map;
        }
    }
}
