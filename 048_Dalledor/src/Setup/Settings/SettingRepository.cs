using System;
using System.Collections.Generic;

namespace Dalledor.Setup.Settings {
    /// <summary>
    /// Хранит и предоставляет параметры настроек приложения.
    /// </summary>
    public sealed class SettingRepository : ISettingRepository {
        /// <summary>Хранит параметры, сгруппированные по пространствам имён.</summary>
        private readonly Dictionary<string, Dictionary<string, INamedParameter>> _parameters;

        /// <summary>Инициализирует экземпляр класса <see cref="SettingRepository"/>.</summary>
        public SettingRepository() {
            // The outer key is the namespace and the inner key is the parameter name. Both use the
            // default ordinal, case-sensitive comparison, so "Ui" and "ui" are separate groups.
            _parameters = new Dictionary<string, Dictionary<string, INamedParameter>>();
        }

        /// <summary>Возвращает именованный параметр.</summary>
        /// <param name="nameSpace">Пространство имён из которого нужно вернуть параметр.</param>
        /// <param name="paramName">Имя параметра, который нужно вернуть.</param>
        public INamedParameter this[string nameSpace, string paramName] => _parameters[nameSpace][paramName];

        /// <summary>
        /// Возвращает панель настройки для заданного пространства имён.
        /// </summary>
        /// <param name="filter">Фильтр параметров, отображаемых в пользовательском интерфейсе.</param>
        /// <param name="nameSpace">Пространство имён для получения управление настройкой.</param>
        /// <returns>Объект <see cref="ISetupControl"/>, с возможностью конфигурации с помощью настоящей конфигурации.</returns>
        public ISetupControl GetSetupControlForNamespace(ISettingFilter filter, string nameSpace) { return new SettingsSetupControl(_parameters[nameSpace].Values, filter); }

        /// <summary>
        /// Возвращает панель настройки для заданного пространства имён.
        /// </summary>
        /// <param name="nameSpace">Пространство имён для получения управление настройкой.</param>
        /// <returns>Объект <see cref="ISetupControl"/>, с возможностью конфигурации с помощью настоящей конфигурации.</returns>
        public ISetupControl GetSetupControlForNamespace(string nameSpace) { return GetSetupControlForNamespace(FilterAllowAll.Instance, nameSpace); }

        /// <summary>
        /// Регистрирует параметры в пространстве имён.
        /// </summary>
        /// <param name="nameSpace">Пространство имён, в которое будут добавлены параметры.</param>
        /// <param name="parameters">Именованные параметры, которые будут зарегистрированы.</param>
        public void RegisterParameters(string nameSpace, IEnumerable<INamedParameter> parameters) {
            Verify.Argument.IsNotNull(nameSpace, nameof(nameSpace));
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // A namespace is created on its first registration. An empty parameters sequence still
            // creates it, holding no parameters.
            if (!_parameters.TryGetValue(nameSpace, out var ns)) {
                ns = new Dictionary<string, INamedParameter>();
                _parameters.Add(nameSpace, ns);
            }
            // Add throws ArgumentException on a duplicate name. Parameters enumerated before the
            // duplicate stay registered.
            foreach (var param in parameters) {
                ns.Add(param.Name, param);
            }
        }

        /// <summary>
        /// Регистрация именованного параметра в заданном пространстве имён.
        /// </summary>
        /// <param name="nameSpace">Пространство имён, куда будет добавлен параметр.</param>
        /// <param name="parameter">Именованный параметр, который будет зарегистрирован.</param>
        public void RegisterParameter(string nameSpace, INamedParameter parameter) {
            Verify.Argument.IsNotNull(nameSpace, nameof(nameSpace));
            Verify.Argument.IsNotNull(parameter, nameof(parameter));
            if (!_parameters.TryGetValue(nameSpace, out var ns)) {
                ns = new Dictionary<string, INamedParameter>();
                _parameters.Add(nameSpace, ns);
            }
            // A name already registered in this namespace makes Add throw ArgumentException, and
            // the existing parameter stays in place.
            ns.Add(parameter.Name, parameter);
        }

        /// <summary>Удаляет параметр из репозитория.</summary>
        /// <param name="nameSpace">Пространство имён для отмены регистрации параметра.</param>
        /// <param name="parameter">Параметр, который нужно удалить.</param>
        public void UnregisterParameter(string nameSpace, INamedParameter parameter) {
            Verify.Argument.IsNotNull(parameter, nameof(parameter));
            // Only the name is matched, so a registered parameter with the same name is removed
            // even if it is a different object.
            UnregisterParameter(nameSpace, parameter.Name);
        }

        /// <summary>Удаляет параметр из репозитория.</summary>
        /// <param name="nameSpace">Пространство имён для отмены регистрации параметра.</param>
        /// <param name="parameterName">Параметр, который нужно удалить.</param>
        public void UnregisterParameter(string nameSpace, string parameterName) {
            // An unknown namespace is rejected. An unknown name inside a known namespace is
            // ignored, because Remove then returns false.
            Verify.Argument.IsTrue(_parameters.TryGetValue(nameSpace, out var ns), nameof(nameSpace));
            ns.Remove(parameterName);
            // Dropping the group with its last parameter keeps it out of GetNamespaces. For
            // example, removing "A" from a namespace holding only "A" deletes the namespace.
            if (ns.Count == 0) _parameters.Remove(nameSpace);
        }

        /// <summary>Удаляет пространство с заданным именем из репозитория.</summary>
        /// <param name="nameSpace">Пространство имён которое нужно удалить из репозитория.</param>
        public void UnregisterParameters(string nameSpace) { _parameters.Remove(nameSpace); }

        /// <summary>Возвращает имена всех пространств имён, начинающихся со строки <paramref name="nameSpace"/>.</summary>
        /// <param name="nameSpace">Пространство имён для фильтрации по.</param>
        /// <returns>Значение коллекции отвечающее заданному критерию.</returns>
        public IEnumerable<string> GetNamespaces(string nameSpace) { foreach (var ns in _parameters.Keys) if (ns.StartsWith(nameSpace)) yield return ns; }

        /// <summary>Возвращает имена всех зарегистрированных пространств имён.</summary>
        /// <returns>Коллекция имён пространств имён.</returns>
        public IEnumerable<string> GetNamespaces() { return _parameters.Keys; }

        /// <summary>
        /// Возвращает именованные параметры, зарегистрированные в пространстве <paramref name="nameSpace"/>.
        /// </summary>
        /// <param name="nameSpace">Пространство имён для поиска параметров.</param>
        /// <returns>Возвращает список параметров, зарегистрированных для заданного пространства имён.</returns>
        public IEnumerable<INamedParameter> GetParameters(string nameSpace) { return _parameters[nameSpace].Values; }
    }
}
