using System.Collections.Generic;
using Dalledor;

namespace CarControl.Framework
{
    /// <summary>
    /// Представляет собой стабильную по содержимому коллекцию
    /// элементов типа <see cref="T"/>.
    /// 
    /// Для данной коллекции, стабильность означает, что ни её состав,
    /// ни состав каждого из её элементов не будут меняться
    /// программной на этапе исполнения.
    /// </summary>
    public interface IImmutableRepository<out T> where T: class
    {
        /// <summary>
        /// Коллекция, содержащая зарегистрированные элементы.
        /// </summary>
        IReadOnlyCollection<T> Collection { get; }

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
