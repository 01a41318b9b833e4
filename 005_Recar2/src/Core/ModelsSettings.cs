using System;
using System.Linq;
using Dalledor;
using Dalledor.Storage;

namespace Recar2.Core
{
    /// <summary>
    /// Параметры загрузки моделей.
    /// </summary>
    public sealed class ModelsSettings
    {
        internal event EventHandler ApplyRequired;

        private void OnApplyRequired()
        {
            // Apply only raises this event; the repository does the reloading in its handler.
            ApplyRequired?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ModelsSettings"/> с указанными параметрами.
        /// </summary>
        /// <param name="collection">Коллекция известных моделей.</param>
        internal ModelsSettings(ModelCollection collection)
        {
            Verify.Argument.IsNotNull(collection, nameof(collection));
            Models = collection;
        }

        /// <summary>
        /// Возвращает коллекцию известных моделей.
        /// </summary>
        [NotNull]
        public ModelCollection Models { get; }

        /// <summary>
        /// Применяет параметры к моделям.
        /// </summary>
        public void Apply()
        {
            OnApplyRequired();
        }

        /// <summary>
        /// Сохраняет параметры с помощью указанного объекта записи данных в хранилище параметров.
        /// </summary>
        /// <param name="writer">Объект, с помощью которого сохраняются параметры.</param>
        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            foreach (var info in Models)
            {
                // Each model gets its own child object, tagged by id, with its flag, priority and
                // stencil weights.
                var modelWriter = writer.BeginChildObject("Model");
                modelWriter.WriteAttribute("Id", info.Id);
                modelWriter.WriteParameter("IsEnabled", info.IsEnabled);
                modelWriter.WriteParameter("Priority", info.Priority);
                modelWriter.WriteCollection("Stencils", "Stencil", info.Stencils, (w, stencilInfo) =>
                {
                                                 w.WriteAttribute("Id", stencilInfo.Id);
                                                 w.WriteAttribute("Weight", stencilInfo.Weight);
                                             });
                writer.EndChildObject(modelWriter);
            }
        }

        /// <summary>
        /// Загружает параметры из указанного объекта чтения данных из хранилища параметров.
        /// </summary>
        /// <param name="reader">Объект, с помощью которого загружаются параметры.</param>
        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));
            foreach (var modelReader in reader.GetChildStorages())
            {
                var modelId = modelReader.ReadAttribute<string>("Id");
                // Exact id match; stored entries for unknown models are skipped, and models
                // missing from storage keep their current values.
                var modelInfo = Models.FirstOrDefault(m => m.Id == modelId);
                if (modelInfo != null)
                {
                    modelInfo.IsEnabled = modelReader.ReadParameter<bool>("IsEnabled");
                    modelInfo.Priority = modelReader.ReadParameter<int>("Priority");
                    foreach (var stencilReader in modelReader.GetChildStorage("Stencils").GetChildStorages())
                    {
                        var stencilId = stencilReader.ReadAttribute<string>("Id");
                        // Unknown stencil ids are ignored. Loading changes values only; Apply has
                        // to be called for the models to reload.
                        var stencilInfo = modelInfo.Stencils.FirstOrDefault(s => s.Id == stencilId);
                        if (stencilInfo != null)
                            stencilInfo.Weight = stencilReader.ReadAttribute<double>("Weight");
                    }
                }
            }
        }
    }
}
