using System;
using System.Globalization;
using System.Linq;
using Recar2.Models;
using Dalledor;

namespace Recar2.Core
{
    /// <summary>
    /// Информация о загружаемой модели.
    /// </summary>
    public sealed class ModelInfo
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="ModelInfo"/> с указанными параметрами.
        /// </summary>
        public ModelInfo(ModelDescription description)
        {
            Verify.Argument.IsNotNull(description, nameof(description));
            Description = description;
            // Each stencil keeps a reference back to this model info.
            Stencils = new StencilCollection(description.Stencils.Select(s => new StencilInfo(this, s)).ToArray());
        }
        
        /// <summary>
        /// Возвращает идентификатор модели.
        /// </summary>
        public string Id => Description.Id;

        /// <summary>
        /// Возвращает наименование модели.
        /// </summary>
        public string Name => Description.Name;
        
        /// <summary>
        /// Возвращает или задает признак, включена ли модель для использования.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Возвращает или задает приоритет использования модели.
        /// </summary>
        public int Priority { get; set; }
        
        /// <summary>
        /// Возвращает коллекцию шаблонов, входящих в модель.
        /// </summary>
        public StencilCollection Stencils { get; }
        
        /// <summary>
        /// Возвращает описание модели.
        /// </summary>
        public ModelDescription Description { get; }
        
        /// <summary>
        /// Возвращает загруженные данные модели.
        /// </summary>
        [CanBeNull]
        internal Model Model { get; private set; }
        
        /// <summary>
        /// Связывает текущие данные с данными модели, загруженными в память.
        /// </summary>
        /// <param name="model">Данные модели, загруженные в память.</param>
        public void LinkToModel(Model model)
        {
            Verify.Argument.IsNotNull(model, nameof(model));
            // Model and description must share the same id before any stencil is linked.
            Verify.Argument.IsTrue(model.Id == Description.Id, nameof(model), "Загруженная модель не походит под описание.");
            
            Model = model;

            // Every stencil in the loaded model must have a matching entry in the description,
            // otherwise the method throws.
            foreach (var stencilData in Model.Stencils)
            {
                var stencilInfo = Stencils.FirstOrDefault(s => s.Id == stencilData.Id);
                if (stencilInfo != null)
                    stencilInfo.Stencil = stencilData;
                else 
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Модель и описание не совпадают. Шаблон '{0}' отсутствует в описании.", stencilData.Id),
                                                nameof(model));
            }
            
            // And every stencil in the description must have received data; a leftover null means
            // the model lacks it. A throw here leaves Model and the earlier stencils already
            // linked.
            var info = Stencils.FirstOrDefault(s => s.Stencil == null);
            if (info != null)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Модель и описание не совпадают. Шаблон '{0}' отсутствует в модели.", info.Id),
                                            nameof(model));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, priority: {1}", Description, Priority);
        }
    }
}
