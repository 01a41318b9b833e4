using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Base class for classes that provide parameters.
    /// </summary>
    public abstract class BaseParameterProvider : IParameterProvider, IEnumerable<Parameter>, IEnumerable
    {
        #region Event Handlers

        /// <summary>
        /// Occurs when a parameter is added.
        /// </summary>
        public event EventHandler<ParameterEventArgs> ParamAdded;

        /// <summary>
        /// Occurs when a parameter is removed.
        /// </summary>
        public event EventHandler<ParameterEventArgs> ParamRemoved;

        #endregion

        #region Fields

        /// <summary>
        /// Base class for a named set of typed parameters that are stored in a dictionary keyed by
        /// name, with names compared exactly. Each change can trigger an automatic save of the
        /// owning configuration.
        /// </summary>
        private readonly Configuration _configuration;
        private readonly bool _autoUpdateConfiguration;
        [CLSCompliant(false)]
        protected readonly Dictionary<string, Parameter> _parameters;

        #endregion Fields

        #region Costructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">IConfiguration to be referenced by the parameter provider.</param>
        /// <param name="autoUpdateConfiguration"> If true configuration will be automatically updated when modifications are performed.
        /// Otherwise user must manually call ConfigurationBase.Save() method</param>
        protected BaseParameterProvider(Configuration config, bool autoUpdateConfiguration)
        {
            // The configuration is required, because read-only state and saving are both delegated
            // to it.
            Verify.Argument.IsNotNull(config, "config");

            _configuration = config;
            _parameters = new Dictionary<string, Parameter>();
            // When this is false, changes only set Modified flags, and nothing is written until
            // the configuration saves for another reason.
            _autoUpdateConfiguration = autoUpdateConfiguration;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">IConfiguration to be referenced by the parameter provider.</param>
        protected BaseParameterProvider(Configuration config) : this(config, false) { }

        #endregion

        #region Properties       

        /// <summary>
        /// The configuration associated with this parameter provider.
        /// </summary>
        public Configuration Configuration
        {
            get { return _configuration; }
        }

        #endregion Properties

        #region Set methods

        /// <summary>
        /// Sets the specific parameter value. If the value is absent, the method will automatically add it to parameters. 
        /// The method ignore the original type of the value.
        /// </summary>
        /// <param name="type">The new value type.</param>
        /// <param name="name">The parameter name to be set.</param>
        /// <param name="value">The parameter value to be set.</param>
        public void SetValue(Type type, string name, object value)
        {
            // The read-only check comes before any lookup, so even adding a new name throws on a
            // read-only configuration.
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            Parameter parameter;
            if (_parameters.TryGetValue(name, out parameter))
            {
                // The parameter decides itself whether the value really changed. Setting an equal
                // value leaves Modified false, so no save is triggered.
                parameter.SetValue(type, value);

                // Parameter may not be modified, in case we set the same value again
                if (parameter.Modified && _autoUpdateConfiguration)
                {
                    // The configuration is flagged first, so that PerformSaveCheck sees it as
                    // modified and saves now, unless a BeginSave block is open, in which case the
                    // save happens at the matching EndSave.
                    _configuration.NotifyGlobalModification();
                    _configuration.PerformSaveCheck();
                }
            }
            else
            {
                // New parameters go through CreateParam, which marks them as modified, raises
                // ParamAdded and may save.
                parameter = CreateParam(name, value, type);
            }
        }

        /// <summary>
        /// Sets the specific parameter value. If the value is absent, the method will automatically add it to parameters. 
        /// The method ignore the original type of the value.
        /// </summary>
        /// <typeparam name="T">The new parameter type.</typeparam>
        /// <param name="name">The parameter name to be set.</param>
        /// <param name="value">The parameter value to be set.</param>
        public void SetValue<T>(string name, T value)
        {
            // The runtime type is used for a non-null value, so SetValue<object>("n", 5) stores
            // the type Int32. A null value falls back to T, because null has no runtime type.
            var type = value == null ? typeof(T) : value.GetType();
            this.SetValue(type, name, value);
        }

        /// <summary>
        /// Updates the specific parameter value, if the value is absent, the method will return false.
        /// </summary>
        /// <typeparam name="T">The type of the <paramref name="obj"/> and the specific parameter type.</typeparam>
        /// <param name="paramName">The name of the parameter to update.</param>
        /// <param name="obj">The object to be updated with data from the parameter.</param>
        /// <returns><c>true</c> if the value may be updated using output parameter <paramref name="obj"/>; 
        /// <c>false</c> otherwise. In other words, <c>false</c> if the specific parameter value is absent.</returns>
        /// <exception cref="ArgumentException"><paramref name="obj"/> is null or the object type does not support state loading/saving.</exception>
        public bool LoadObjectState<T>(string paramName, T obj)
        {
            return this.LoadObjectState(paramName, obj, false);
        }

        /// <summary>
        /// Updates the specific parameter value, if the value is absent, the method will return false.
        /// </summary>
        /// <typeparam name="T">The type of the <paramref name="obj"/> and the specific parameter type.</typeparam>
        /// <param name="paramName">The name of the parameter to update.</param>
        /// <param name="obj">The object to update with data from the parameter.</param>
        /// <param name="allowLoadDefaults">
        /// <c>true</c> if <paramref name="obj"/> should be loaded with default property values if the parameter is not found; 
        /// <c>false</c> otherwise.
        /// </param>
        /// <returns><c>true</c> if the value may be updated using output parameter <paramref name="obj"/>; 
        /// <c>false</c> otherwise. In other words, <c>false</c> if the specific parameter value is absent.</returns>
        /// <exception cref="ArgumentException"><paramref name="obj"/> is null or the object type does not support state loading/saving.</exception>
        public bool LoadObjectState<T>(string paramName, T obj, bool allowLoadDefaults)
        {
            // A null object or an unsupported type throws before any lookup, even when the
            // parameter is absent.
            Verify.Argument.IsNotNull(obj, "obj");
            Verify.Argument.IsTrue(SupportedTypes.CanSerializeToPropertyBag(obj.GetType()), "obj", "Supplied object does not support state loading.");

            var result = false;
            Parameter parameterEntry;
            if (_parameters.TryGetValue(paramName, out parameterEntry))
            {
                // A parameter that holds a plain value instead of a PropertyBag is treated as
                // absent, so the result is false.
                var value = parameterEntry.Value as PropertyBag;
                if (value != null)
                {
                    // Load new values from config.
                    SupportedTypes.LoadStateHelper(value, obj);
                    result = true;
                }
            }
            // Defaults are applied only when nothing was loaded. A partially matching bag still
            // counts as loaded and does not reset the object.
            if (!result && allowLoadDefaults)
            {
                SupportedTypes.ResetStateHelper(this._configuration, obj);
            }

            return result;
        }

        /// <summary>
        /// Stores the specific parameter in a <see cref="Parameter"/> instance. If the value is absent, the method will automatically add it to parameters. 
        /// Use this method to serialize the specific parameter to property bag, which allows to store it or transfer it to other section and configuration.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to be saved. <typeparamref name="T"/> can be any type except class and interface.</typeparam>
        /// <param name="name">The name of the parameter to be saved.</param>
        /// <param name="obj">The object to be saved.</param>
        /// <exception cref="ArgumentException"><paramref name="obj"/> is null or the object type does not support state loading/saving.</exception>
        public void SaveObjectState<T>(string name, T obj)
        {
            Verify.Argument.IsNotNull(obj, "obj");
            Verify.Argument.IsTrue(SupportedTypes.CanSerializeToPropertyBag(obj.GetType()), "obj", "Supplied object does not support state loading.");
            // The argument checks run before the read-only check, so a bad object gives
            // ArgumentException even on a read-only configuration.
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            Parameter parameterEntry;
            if (_parameters.TryGetValue(name, out parameterEntry))
            {
                // The whole object is stored as the parameter's value, replacing the previous one.
                parameterEntry.SetValue(obj);

                // If value equals to saved value, Modified property returns false
                if (parameterEntry.Modified && _autoUpdateConfiguration)
                {
                    _configuration.NotifyGlobalModification();
                    _configuration.PerformSaveCheck();
                }
            }
            else
            {
                // The type is taken from the object through Utility.GetType rather than from T, so
                // a derived instance is stored with its own type.
                parameterEntry = CreateParam(name, obj, Utility.GetType(obj));
            }
        }

        /// <summary>
        /// Shared removal without the read-only check, so merge and reload can remove entries. A
        /// missing name throws.
        /// </summary>
        private void RemoveParameterCore(string name)
        {
            Parameter parameter;
            Verify.Argument.IsTrue(_parameters.TryGetValue(name, out parameter), "name", "Parameter not found.");

            // The entry is removed before the event, so handlers already see the provider without
            // it.
            _parameters.Remove(name);
            this.RaiseParamRemoved(parameter);

            // A removal has no Modified flag on any remaining parameter to show it, so the
            // configuration must be flagged here, or the change would never be saved.
            if (_autoUpdateConfiguration)
            {
                _configuration.NotifyGlobalModification();
                _configuration.PerformSaveCheck();
            }
        }

        /// <summary>
        /// Removes a parameter from the SectionBase object.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        public void RemoveParameter(string name)
        {
            // The public entry point enforces read-only, then defers to the core method.
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            RemoveParameterCore(name);
        }

        /// <summary>
        /// Raise the <see cref="ParamAdded"/> event.
        /// </summary>
        /// <param name="p"><see cref="Parameter"/> that was added.</param>
        protected void RaiseParamAdded(Parameter p)
        {
            // Copying the delegate through ?. means a handler unsubscribing at the same moment
            // does not cause a null call.
            this.ParamAdded?.Invoke(this, new ParameterEventArgs(p));
        }

        /// <summary>
        /// Raise the <see cref="ParamRemoved"/> event.
        /// </summary>
        /// <param name="p"><see cref="Parameter"/> that was removed.</param>
        protected void RaiseParamRemoved(Parameter p)
        {
            this.ParamRemoved?.Invoke(this, new ParameterEventArgs(p));
        }

        //Create a parameter of the specified type and with the specified value
        internal Parameter CreateParam(string name, object value, Type type)
        {
            // New parameters start as Modified, so that Configuration.Modified reports them and a
            // later save writes them.
            var p = new Parameter(_configuration, name, type, value) { Modified = true };
            // Dictionary.Add throws on a duplicate name. Callers check for the name first.
            _parameters.Add(name, p);
            this.RaiseParamAdded(p);

            if (_autoUpdateConfiguration)
            {
                _configuration.NotifyGlobalModification();
                _configuration.PerformSaveCheck();
            }
            return p;
        }

        //Create a parameter of such a type as the specified value
        internal Parameter CreateParam(string name, object value)
        {
            // A PropertyBag is typed by the type it contains, not as PropertyBag. A null value
            // throws here, because GetType is called on it.
            return CreateParam(name, value, value is PropertyBag ? ((PropertyBag)value).ContainedType : value.GetType());
        }
        #endregion Set methods

        #region Get methods

        /// <summary>
        /// Gets the specific parameter.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        /// <returns>The <paramref name="name"/> parameter.</returns>
        /// <exception cref="ArgumentException">There is no such a parameter.</exception>
        public Parameter this[string name]
        {
            get
            {
                Parameter parameter;
                // Missing names throw ArgumentException, unlike GetValue, which returns a default.
                Verify.Argument.IsTrue(_parameters.TryGetValue(name, out parameter), "name", "Parameter not found.");
                return parameter;
            }
        }

        /// <inheritdoc />
        public int ParameterCount
        {
            get { return _parameters.Count; }
        }

        /// <inheritdoc />
        public virtual bool ReadOnly
        {
            // Read-only state always comes from the configuration, unless a subclass overrides
            // this property.
            get { return (this._configuration.ReadOnly); }
        }

        /// <summary>
        /// Compares this object with another parameter provider.
        /// </summary>
        /// <param name="paramProvider"> The parameter provider to compare with.</param>
        /// <returns><c>True</c> if parameter set of <paramref name="paramProvider"/> is equal to this collection; <c>False</c> otherwise. </returns>
        public bool Compare(BaseParameterProvider paramProvider)
        {
            // Null compares as unequal instead of throwing.
            if (paramProvider == null)
                return false;

            return SupportedTypes.CompareParamDictionaries(_parameters, paramProvider._parameters);
        }

        /// <summary>
        /// Returns the specific parameter value or a default value if the parameter is absent.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="defaultValue">The value to return if the abscent value is absent.</param>
        /// <returns>The parameter value or the default value if the parameter is absent.</returns>
        public T GetValue<T>(string paramName, T defaultValue)
        {
            return SupportedTypes.GetValueHelper(_parameters, paramName, defaultValue);
        }

        /// <summary>
        /// Returns the specific parameter value or a default value if the parameter is absent.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="getDefaultValueDelegate">Delegate is used it the parameter is absent.</param>
        /// <returns>The parameter value or the default value if the parameter is absent.</returns>
        public T GetValue<T>(string paramName, Func<T> getDefaultValueDelegate)
        {
            return SupportedTypes.GetValueHelper(_parameters, paramName, getDefaultValueDelegate);
        }

        /// <summary>
        /// Returns the specific parameter value or null or a default value for the specific type if the parameter is absent.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="paramName">The name of the parameter.</param>
        /// <returns>The parameter value or null or a default value for the specific type if the parameter is absent.</returns>
        public T GetValue<T>(string paramName)
        {
            // For reference types this returns null when the parameter is absent; for value types
            // it returns, for example, 0 or false.
            return GetValue(paramName, default(T));
        }

        /// <summary>
        /// Returns the specific parameter value or a default value if the parameter is absent.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="defaultValue">The value to return if the specific parameter is absent.</param>
        /// <returns>The parameter value or the default value if the parameter is absent.</returns>
        public object GetValue(string paramName, object defaultValue)
        {
            return SupportedTypes.GetValueHelper(_parameters, paramName, defaultValue);
        }

        /// <summary>
        /// Returns the specific parameter value or null if the parameter is absent.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <returns>The parameter value or null if the parameter is absent.</returns>
        public object GetValue(string paramName)
        {
            return GetValue(paramName, null);
        }

        /// <summary>
        /// Returns the specific parameter type.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <returns>The specific parameter type.</returns>
        /// <exception cref="ArgumentException"><paramref name="paramName"/> parameter not found.</exception>
        public Type GetValueType(string paramName)
        {
            Parameter param;
            Verify.Argument.IsTrue(_parameters.TryGetValue(paramName, out param), "paramName",
                                   "Parameter not found.");
            return param.Type;
        }

        /// <summary>
        /// Returns the specific parameter value.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="value">The value to return if the specific parameter is absent.</param>
        /// <returns>The parameter value.</returns>
        /// <exception cref="ArgumentException"><paramref name="paramName"/> parameter not found or the type of found parameter is incompatible with the <paramref name="value"/> type.</exception>
        public bool TryGetValue<T>(string paramName, ref T value)
        {
            return SupportedTypes.TryGetValueHelper(_parameters, paramName, ref value);
        }

        /// <summary>
        /// Returns the object, saved in the specific parameter with help of <see cref="SaveObjectState{T}"/>.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <returns>The new <see cref="T:System.Object"/> created from parameter <paramref name="paramName"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="paramName"/> parameter not found.</exception>
        public object CreateValue(string paramName)
        {
            Parameter parameterEntry;
            // Returns null both when the name is absent and when the value is not a PropertyBag.
            // No exception is thrown, despite the documented one.
            if (_parameters.TryGetValue(paramName, out parameterEntry))
                return (parameterEntry.Value as PropertyBag)?.CreateObjectInstance();

            return null;
        }

        /// <summary>Returns the object, saved in the specific parameter with help of <see cref="SaveObjectState{T}"/>.</summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <returns>The new <see cref="T:System.Object"/> created from parameter <paramref name="paramName"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="paramName"/> parameter not found or type of saved object does not assignable to type <typeparamref name="T"/>.</exception>
        public T CreateValue<T>(string paramName)
        {
            Parameter parameterEntry;
            if (!_parameters.TryGetValue(paramName, out parameterEntry))
                return default(T);
            if (parameterEntry.Value == null)
                return default(T);
            if (!(parameterEntry.Value is PropertyBag))
                return default(T);
            // The contained type must be assignable to T, so an object saved as a derived class
            // can be read back as its base type, but not the other way round.
            if (!typeof(T).IsAssignableFrom(((PropertyBag)parameterEntry.Value).ContainedType))
                return default(T);
            return ((PropertyBag)parameterEntry.Value).CreateObjectInstance<T>();
        }
        #endregion Get methods

        #region Auxiliary methods

        //Each section has it's own parameter collection each parameter has a name and a value of a specified type. 
        //There are such sections that can have an unspecified number of unique parameter. We can use merge function
        //to merge two such parametes (for more detail look at Merge(IParameterProvider, MergeFlags) method.
        internal virtual void MergeCore(IEnumerable<Parameter> source, MergeFlags flags)
        {
            Verify.Argument.IsNotNull(source, "source");
            if (_autoUpdateConfiguration)
                _configuration.BeginSave();
            try
            {
                if ((flags & MergeFlags.RemoveMissingItems) == MergeFlags.RemoveMissingItems)
                {
                    // Names are copied into a list first, because removing from the dictionary
                    // while enumerating it would throw.
                    var missing = new List<string>(this._parameters.Count);
                    missing.AddRange(this._parameters.Select(kvp => kvp.Key));

                    foreach (var p in source)
                    {
                        // Each source name is removed from the list, so the list keeps only the
                        // names that are absent from the source. For example, with existing a, b,
                        // c and source b, c, d, only a is removed.
                        missing.Remove(p.Name);
                    }

                    if (missing.Count > 0)
                    {
                        foreach (var m in missing)
                        {
                            RemoveParameterCore(m);
                        }
                    }
                }

                var treatBagsAsSections = (flags & MergeFlags.TreatPropertyBagsAsSections) ==
                                           MergeFlags.TreatPropertyBagsAsSections;
                var setValues = (flags & MergeFlags.ChangeDuplicatedParameters) ==
                                MergeFlags.ChangeDuplicatedParameters;

                Parameter paramToBeUpdated;
                foreach (var p in source)
                {
                    // Existing parameters are untouched unless ChangeDuplicatedParameters is set.
                    // With TreatPropertyBagsAsSections, bags are merged one level deeper instead.
                    if (_parameters.TryGetValue(p.Name, out paramToBeUpdated))
                    {
                        // parameter already present
                        if (setValues)
                        {
                            // Overwriting takes priority over bag merging when both flags are set.
                            paramToBeUpdated.SetValue(p);
                        }
                        else if (treatBagsAsSections && paramToBeUpdated.ContainsPropertyBag && p.ContainsPropertyBag)
                        {
                            // merge the source property bag into the existing one
                            var sourceBag = (PropertyBag)p.Value;
                            ((PropertyBag)paramToBeUpdated.Value).Merge(sourceBag, flags);
                        }
                    }
                    else
                    {
                        // A new Parameter is built rather than sharing the source instance, so the
                        // two providers do not share one entry. It is marked as Modified so that
                        // it gets saved.
                        paramToBeUpdated = new Parameter(_configuration, p.Name, p.Type, p.Value) { Modified = true };
                        _parameters.Add(paramToBeUpdated.Name, paramToBeUpdated);
                        RaiseParamAdded(paramToBeUpdated);
                    }
                }
            }            
            finally
            {
                if (_autoUpdateConfiguration)
                    _configuration.EndSave();
            }
        }

        /// <summary>
        /// Merges a parameter provider into this with the flags <see cref="MergeFlags.None"/>.
        /// </summary>
        /// <param name="source">The parameter provider to merge.</param>
        public void Merge(IParameterProvider source)
        {
            this.Merge(source, MergeFlags.None);
        }

        /// <summary>
        /// Merges a parameter provider into this with specified merge flags.
        /// </summary>
        /// <param name="source">The parameter provider to merge.</param>
        /// <param name="flags">The merge flags.</param>
        public void Merge(IParameterProvider source, MergeFlags flags)
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");
            // The read-only check is made here, because MergeCore itself skips it so that Reload
            // can use it.
            MergeCore(source, (flags));
        }

        /// <summary>
        /// Removes all parameters.
        /// </summary>
        public void Clear()
        {
            if (_parameters.Count == 0)
            {
                return;
            }
            // Handlers are raised one per parameter before the dictionary is emptied, so they can
            // still read the provider's contents.
            var handler = ParamRemoved;
            if (handler != null)
            {
                foreach (var item in _parameters)
                {
                    handler(this, new ParameterEventArgs(item.Value));
                }
            }
            _parameters.Clear();

            // As with single removals, clearing must flag the configuration, because no parameter
            // is left to carry a Modified flag.
            if (_autoUpdateConfiguration)
            {
                _configuration.NotifyGlobalModification();
                _configuration.PerformSaveCheck();
            }
        }

        /// <summary>
        /// Indicates whether the SectionBase has the specified parameter;
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <returns><c>True</c> if the specified parameter exists; <c>False</c> otherwise</returns>
        public bool ParameterExists(string name)
        {
            return _parameters.ContainsKey(name);
        }

        /// <summary>
        /// Adds without events, without a Modified flag and without saving. This suits loading from
        /// storage. A duplicate name throws.
        /// </summary>
        internal void AddParameter(Parameter parameter)
        {
            Verify.Argument.IsNotNull(parameter, "parameter");
            _parameters.Add(parameter.Name, parameter);
        }
        #endregion Auxiliary methods

        #region IEnumerable Members

        /// <summary>
        /// Gets an array of all the names of the stored parameters.
        /// </summary>
        /// <returns>An array of parameter names.</returns>
        public string[] GetParameterNames()
        {
            // The order follows the dictionary's enumeration, which is not a guaranteed order.
            var names = new string[_parameters.Count];
            
            var i = 0;
            foreach(var item in _parameters)
            {
                names[i++] = item.Key;
            }
            return names;
        }

        /// <summary>
        /// Returns an enumerator over the stored parameters.
        /// </summary>
        public IEnumerator<Parameter> GetEnumerator()
        {
            return _parameters.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _parameters.Values.GetEnumerator();
        }
        #endregion IEnumerable Members
    }
}
