using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Recar2.Models;

namespace Recar2.Core
{
    /// <summary>
    /// Коллекция моделей для модуля распознавания.
    /// </summary>
    public sealed class ModelCollection : IReadOnlyList<ModelInfo>
    {
        private readonly IReadOnlyList<ModelInfo> _models;
        private readonly Dictionary<string, StencilInfo> _stencils;

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ModelCollection"/> с указанными описаниями моделей.
        /// </summary>
        internal ModelCollection(IReadOnlyList<ModelInfo> models)
        {
            Verify.Argument.IsNotNull(models, nameof(models));
            _models = models;
            // Stencil ids must be unique across all models; a duplicate makes ToDictionary throw
            // and the collection cannot be built.
            _stencils = models.SelectMany(m => m.Stencils).ToDictionary(s => s.Id);
        }

        /// <summary>
        /// Возвращает количество моделей в коллекции.
        /// </summary>
        public int Count => _models.Count;

        /// <summary>
        /// Возвращает признак того, что модель с заданным идентификатором присутствует в коллекции.
        /// </summary>
        public bool Exists(string modelId)
        {
            // The match ignores case, unlike TryFindModel, which compares ids exactly.
            return _models.Any(info => info.Id.Equals(modelId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Возвращает информацию о модели, расположенной в коллекции с заданным индексом. 
        /// </summary>
        /// <param name="index">Индекс модели.</param>
        public ModelInfo this[int index] => _models[index];

        /// <summary>
        /// Возвращает информацию о модели с заданным идентификатором.
        /// </summary>
        /// <param name="modelId">Идентификатор модели.</param>
        public ModelInfo this[string modelId]
        {
            get
            {
                Verify.Argument.IsNotNull(modelId, nameof(modelId));
                var info = _models.FirstOrDefault(ci => ci.Id.Equals(modelId, StringComparison.OrdinalIgnoreCase));
                if (info == null)
                    throw new ArgumentException($"Модель '{modelId}' не поддерживается.", nameof(modelId));

                return info;
            }
        }

        /// <summary>
        /// Пытается отыскать модель в коллекции.
        /// </summary>
        /// <param name="modelId">Идентификатор модели.</param>
        /// <returns>Информация о модели. null если он не найден.</returns>
        public ModelInfo TryFindModel(string modelId)
        {
            // Exact, case-sensitive comparison; returns null when nothing matches.
            return _models.FirstOrDefault(m => m.Id == modelId);
        }
        
        /// <summary>
        /// Пытается отыскать шаблон в коллекции.
        /// </summary>
        /// <param name="stencilId">Идентификатор шаблона.</param>
        /// <returns>Информация о шаблоне. null если он не найден.</returns>
        public StencilInfo TryFindStencil(string stencilId)
        {
            _stencils.TryGetValue(stencilId, out var result);
            return result;
        }
        
        /// <inheritdoc />
        public IEnumerator<ModelInfo> GetEnumerator()
        {
            return _models.GetEnumerator();
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

}
