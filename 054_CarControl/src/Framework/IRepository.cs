using System.Collections.Generic;
using Dalledor;

namespace CarControl.Framework
{
    /// <summary>
    /// Представляет собой коллекцию элементов типа <see cref="T"/>.
    /// </summary>
    public interface IRepository<T> where T: class
    {
        /// <summary>
        /// Коллекция, содержащая зарегистрированные элементы.
        /// </summary>
        IReadOnlyCollection<T> Collection { get; set; }

        /// <summary>
        /// Поиск элемента коллекции с именем <see cref="name"/>.
        /// </summary>
        [IsMayNotHaveValue]
        T FindByName(string name);

        /// <summary>
        /// Поиск элемента коллекции, типом которого является <see cref="type"/> или его
        /// наследник.
        /// </summary>
        [IsMayNotHaveValue]
        T FindByType(System.Type type);
    }
}
