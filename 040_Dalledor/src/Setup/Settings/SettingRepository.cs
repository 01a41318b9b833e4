namespace Dalledor.Setup.Settings {
    using System.Collections.Generic;
    using Dalledor.Systems.Config;

    /// <summary>
    /// Представляет собой класс репозитория настроек приложения.
    /// Репозиторий представляет собой коллекцию параметров,
    /// объединенных в пространства имен.
    /// </summary>
    public sealed class SettingRepository : ISettingRepository {
        /// <summary>
        /// The outer key is the namespace and the inner key is the parameter name. Both use the
        /// default ordinal, case-sensitive string comparer.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, INamedParameter>> _parameters;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SettingRepository"/>.
        /// </summary>
        public SettingRepository() {
            this._parameters = new Dictionary<string, Dictionary<string, INamedParameter>>();
        }

        /// <summary>
        /// Получает параметр настройки репозитория.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <param name="paramName">Наименование параметра.</param>
        /// <returns>Параметр репозитория.</returns>
        public INamedParameter this[string nameSpace, string paramName] {
            // An unknown namespace or parameter name throws KeyNotFoundException.
            get { return this._parameters[nameSpace][paramName]; }
        }

        /// <summary>
        /// Возвращает контрол отображения параметров настроек 
        /// для заданного пространства имен.
        /// </summary>
        /// <param name="filter">Фильтр параметров настроек.</param>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <returns>Контрол отображения параметров настроек.</returns>
        public ISetupControl GetSetupControlForNamespace(ISettingFilter filter, string nameSpace) {
            // An unknown namespace throws KeyNotFoundException. The control receives the
            // dictionary's Values view rather than a snapshot.
            return new SettingsSetupControl(this._parameters[nameSpace].Values, filter);
        }

        /// <summary>
        /// Возвращает контрол отображения параметров настроек 
        /// для заданного пространства имен.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <returns>Контрол отображения параметров настроек.</returns>
        public ISetupControl GetSetupControlForNamespace(string nameSpace) {
            return this.GetSetupControlForNamespace(FilterAllowAll.Instance, nameSpace);
        }

        /// <summary>
        /// Регистрирует коллекцию параметров в репозитории настроек.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <param name="parameters">Коллекция параметров.</param>
        public void RegisterParameters(string nameSpace, IEnumerable<INamedParameter> parameters) {
            Verify.Argument.IsNotNull(nameSpace, "nameSpace");
            Verify.Argument.IsNotNull(parameters, "parameters");

            Dictionary<string, INamedParameter> internalParameters;
            // A namespace entry is created on first registration, even if the collection turns out
            // empty.
            if (!this._parameters.TryGetValue(nameSpace, out internalParameters)) {
                internalParameters = new Dictionary<string, INamedParameter>();
                this._parameters.Add(nameSpace, internalParameters);
            }

            foreach (var parameter in parameters) {
                // A duplicate name throws ArgumentException. Parameters added before it stay
                // registered.
                internalParameters.Add(parameter.Name, parameter);
            }
        }

        /// <summary>
        /// Регистрирует параметр в репозитории настроек.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <param name="parameter">Параметр.</param>
        public void RegisterParameter(string nameSpace, INamedParameter parameter) {
            Verify.Argument.IsNotNull(nameSpace, "nameSpace");
            Verify.Argument.IsNotNull(parameter, "parameter");

            Dictionary<string, INamedParameter> internalParameters;
            if (!this._parameters.TryGetValue(nameSpace, out internalParameters)) {
                internalParameters = new Dictionary<string, INamedParameter>();
                this._parameters.Add(nameSpace, internalParameters);
            }

            // A duplicate name throws ArgumentException. A namespace entry just created above
            // stays behind, empty.
            internalParameters.Add(parameter.Name, parameter);
        }

        /// <summary>
        /// Отменяет регистрацию заданного параметра в репозитории настроек.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <param name="parameter">Параметр.</param>
        public void UnregisterParameter(string nameSpace, INamedParameter parameter) {
            Verify.Argument.IsNotNull(parameter, "parameter");

            // Removal goes by name, so whatever parameter is registered under that name is
            // removed, not necessarily this instance.
            this.UnregisterParameter(nameSpace, parameter.Name);
        }

        /// <summary>
        /// Отменяет регистрацию заданного параметра в репозитории настроек.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <param name="parameterName">Наименование параметра.</param>
        public void UnregisterParameter(string nameSpace, string parameterName) {
            Dictionary<string, INamedParameter> internalParameters;
            // An unknown namespace fails verification. An unknown parameter name in a known
            // namespace is ignored by Remove.
            Verify.Argument.IsTrue(this._parameters.TryGetValue(nameSpace, out internalParameters), "nameSpace");

            internalParameters.Remove(parameterName);

            // Removing the last parameter drops the namespace too. It then disappears from
            // GetNamespaces, and the indexer throws for it.
            if (internalParameters.Count == 0) {
                this._parameters.Remove(nameSpace);
            }
        }

        /// <summary>
        /// Отменяет регистрацию всех параметров заданного пространства имен
        /// в репозитории настроек.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        public void UnregisterParameters(string nameSpace) {
            // An unknown namespace is a no-op.
            this._parameters.Remove(nameSpace);
        }

        /// <summary>
        /// Возвращает коллекцию идентификаторов пространств имен,
        /// идентификатор пространства имен которых начинается
        /// с аргумента <paramref name="nameSpace"/>.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <returns>
        /// Коллекция идентификаторов пространств имен,
        /// идентификатор пространства имен которых начинается
        /// с аргумента <paramref name="nameSpace"/>.
        /// </returns>
        public IEnumerable<string> GetNamespaces(string nameSpace) {
            // This is a deferred iterator that runs only when enumerated. Registering or
            // unregistering during enumeration makes the dictionary throw
            // InvalidOperationException. Prefix "Ui" matches both "Ui" and "UiColors".
            foreach (var key in this._parameters.Keys) {
                if (key.StartsWith(nameSpace)) {
                    yield return key;
                }
            }
        }

        /// <summary>
        /// Возвращает все зарегистрированные пространства имен репозитория.
        /// </summary>
        /// <returns>Все зарегистрированные пространства имен репозитория.</returns>
        public IEnumerable<string> GetNamespaces() {
            // Returns the live key collection, not a copy, so later registrations show up in it.
            return this._parameters.Keys;
        }

        /// <summary>
        /// Возвращает коллекцию параметров, зарегистрированных 
        /// в заданном пространстве имен.
        /// </summary>
        /// <param name="nameSpace">Идентификатор пространства имен.</param>
        /// <returns>
        /// Коллекция параметров, зарегистрированных в пространстве имен.
        /// </returns>
        public IEnumerable<INamedParameter> GetParameters(string nameSpace) {
            // An unknown namespace throws KeyNotFoundException. The result is a live view of that
            // namespace's parameters.
            return this._parameters[nameSpace].Values;
        }

        #region Члены ISettingRepository

        /// <summary>
        /// Сохраняет параметры в конфигурации программы.
        /// </summary>
        /// <param name="configuration">Система конфигурирования.</param>
        public void SaveToConfig(Configuration configuration) {
            Verify.Argument.IsNotNull(configuration, "configuration");

            foreach (var kv in this._parameters) {
                foreach (var param in kv.Value) {
                    // Only parameters that are also IGeneralSetting are saved, and others are
                    // skipped silently. The namespace key is passed along with each setting.
                    // Dictionary enumeration order is not defined.
                    if (param.Value is IGeneralSetting) {
                        ((IGeneralSetting) param.Value).SaveToConfig(configuration, kv.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Загружает параметры из конфигурации программы.
        /// </summary>
        /// <param name="configuration">Система конфигурирования.</param>
        public void LoadFromConfig(Configuration configuration) {
            Verify.Argument.IsNotNull(configuration, "configuration");

            foreach (var kv in this._parameters) {
                foreach (var param in kv.Value) {
                    // Only parameters that are also IGeneralSetting are loaded. The namespace key
                    // is passed along, and the order across parameters is not defined.
                    if (param.Value is IGeneralSetting) {
                        ((IGeneralSetting) param.Value).LoadFromConfig(configuration, kv.Key);
                    }
                }
            }
        }
        #endregion
    }
}
