using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Aggregates settings from underlying <see cref="Section" /> and allows to save them in persistent storage.
    /// </summary>
    public sealed class Configuration : IConfiguration, IEnumerable<Section>, IEnumerable
    {
        #region Fields
        /// <summary>
        /// Owns all sections. A single save counter groups nested changes into one write to
        /// storage.
        /// </summary>
        private readonly IConfigurationStorage _storage;
        private readonly Dictionary<string, Section> _sections;
        /// <summary>
        /// Depth of nested BeginSave calls. Automatic saves run only when it is 0.
        /// </summary>
        private int _saveCount;
        /// <summary>
        /// Records changes that no parameter's Modified flag can show, such as removals and added
        /// sections.
        /// </summary>
        private bool _globalModification;
        private readonly bool _readOnly;
        private static readonly ILog Log = LogManager.GetLog(typeof(Configuration));
        #endregion

        #region Event Handlers
        /// <summary>
        /// Occurs when the configuration storage reports an update.
        /// </summary>
        public event EventHandler ConfigurationStorageUpdated;

        /// <summary>
        /// Occurs when a section is added.
        /// </summary>
        public event EventHandler<SectionEventArgs> SectionAdded;

        /// <summary>
        /// Occurs when a section is removed.
        /// </summary>
        public event EventHandler<SectionEventArgs> SectionRemoved;

        /// <summary>
        /// Occurs before the configuration is written to the storage.
        /// </summary>
        public event EventHandler Saving;

        /// <summary>
        /// Occurs after the configuration is written to the storage.
        /// </summary>
        public event EventHandler Saved;
        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">The configuration storage.</param>
        /// <param name="defaultConfig">The default configuration.</param>
        /// <param name="defaultConfigMergeFlags">The default configuration merge flags.</param>
        /// <param name="readOnly">If set to <c>true</c> the configuration is read-only.</param>
        /// <param name="manualSave">If set to <c>true</c> you'll need to call <see cref="ForceSave"/> to save configuration to storage.</param>
        public Configuration(IConfigurationStorage storage, Configuration defaultConfig, MergeFlags defaultConfigMergeFlags, bool readOnly, bool manualSave)
        {
            Verify.Argument.IsNotNull(storage, "storage");
            _storage = storage;

            // A storage that cannot write forces read-only, whatever the caller asked for.
            readOnly = readOnly || !storage.CanWrite;

            ManualSave = manualSave;
            try
            {
                // A failing or corrupt storage is logged and gives an empty configuration, so
                // construction never fails on bad stored data.
                _sections = _storage.Deserialize(this);
            }
            catch (Exception ex)
            {
                Log.Warn(string.Format("Error loading configuration using storage '{0}'.", storage), ex);

                _sections = new Dictionary<string, Section>();
            }
            if (defaultConfig != null)
            {
                // _readOnly is still false here, because it is assigned only after the merge. That
                // lets BeginSave pass its read-only check, so defaults can be merged even into a
                // read-only configuration.
                BeginSave();
                try
                {
                    MergeCore(defaultConfig, defaultConfigMergeFlags);
                }
                finally
                {
                    // The save check is skipped for read-only configurations, so merged defaults
                    // never reach a storage that cannot be written.
                    EndSave(!readOnly);
                }
                // Defaults merged into a read-only configuration must not make it look modified.
                if (readOnly)
                    _globalModification = false;
            }
            // Assigned last, for the reason given at BeginSave above.
            _readOnly = readOnly;
            AutoReloadOnStorageUpdate = false;
            // Subscribes last, so no reload can run on a configuration that is only half built.
            _storage.ConfigurationUpdated += OnConfigurationUpdated;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">The configuration storage.</param>
        /// <param name="defaultConfig">The default configuration.</param>
        /// <param name="defaultConfigMergeFlags">The default configuration merge flags.</param>
        /// <param name="readOnly">If set to <c>true</c> the configuration is read-only.</param>
        public Configuration(IConfigurationStorage storage, Configuration defaultConfig,
                             MergeFlags defaultConfigMergeFlags, bool readOnly) :
                                 this(storage, defaultConfig, defaultConfigMergeFlags, readOnly, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">The configuration storage.</param>
        /// <param name="defaultConfig">The default configuration.</param>
        /// <param name="readOnly">If set to <c>true</c> the configuration is read-only.</param>
        /// <param name="manualSave">If set to <c>true</c> you'll need to call <see cref="ForceSave"/> to save configuration to storage.</param>
        public Configuration(IConfigurationStorage storage, Configuration defaultConfig, bool readOnly, bool manualSave)
            : this(storage, defaultConfig, MergeFlags.None, readOnly, manualSave)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">The configuration storage.</param>
        /// <param name="defaultConfig">The default configuration.</param>
        /// <param name="readOnly">If set to <c>true</c> the configuration is read-only.</param>
        public Configuration(IConfigurationStorage storage, Configuration defaultConfig, bool readOnly)
            : this(storage, defaultConfig, MergeFlags.None, readOnly)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">The configuration storage.</param>
        /// <param name="readOnly">If set to <c>true</c> the configuration is read-only.</param>
        /// <param name="manualSave">If set to <c>true</c> you'll need to call <see cref="ForceSave"/> to save configuration to storage.</param>
        public Configuration(IConfigurationStorage storage, bool readOnly, bool manualSave)
            : this(storage, null, readOnly, manualSave)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">storage object</param>
        /// <param name="readOnly">if set to <c>true</c> RO access.</param>
        public Configuration(IConfigurationStorage storage, bool readOnly)
            : this(storage, null, readOnly)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        /// <param name="storage">storage object</param>
        public Configuration(IConfigurationStorage storage)
            : this(storage, false)
        {
        }
        #endregion

        #region Auto-Reload on storage update

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Configuration"/> should be automatically <see cref="Reload"/>ed 
        /// when configuration storage is updated.
        /// </summary>
        /// <value><c>true</c> if <see cref="Configuration"/> should be automatically <see cref="Reload"/>ed 
        /// when configuration storage is updated; otherwise, <c>false</c>.</value>
        public bool AutoReloadOnStorageUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // Storage update notifications can arrive while a reload is running. The lock makes
            // concurrent reloads run one after another.
            lock (_reloadSync)
            {
                // A fresh read-only copy is read from the same storage. Being read-only, the copy
                // never saves or merges defaults on its own.
                var newConfiguration = new Configuration(this._storage, true) { AutoReloadOnStorageUpdate = false };
                _storage.ConfigurationUpdated -= newConfiguration.OnConfigurationUpdated;

                // MergeCore is called directly, bypassing Merge's read-only check, so even
                // read-only configurations can reload. Missing items are removed and duplicates
                // are overwritten, so the result mirrors the storage.
                _saveCount++;
                try
                {
                    MergeCore(newConfiguration, MergeFlags.RemoveMissingItems | MergeFlags.ChangeDuplicatedParameters);
                }
                finally
                {
                    _saveCount--;
                }

                // Reloaded values match the storage, so they must not count as unsaved changes.
                DropModificationFlags();
            }
        }

        private readonly object _reloadSync = new object();

        #endregion

        #region Merge methods

        /// <summary>
        /// Merges the specified configuration into this.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public void Merge(Configuration configuration)
        {
            this.Merge(configuration, MergeFlags.None);
        }

        /// <summary>
        /// Merges the specified configuration into this.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="flags">The merge flags.</param>
        public void Merge(Configuration configuration, MergeFlags flags)
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            // Groups the whole merge into one save at EndSave.
            BeginSave();
            try
            {
                MergeCore(configuration, flags);
            }
            finally
            {
                EndSave();
            }
        }

        private void MergeCore(Configuration configuration, MergeFlags flags)
        {
            Verify.Argument.IsNotNull(configuration, "configuration");

            if ((flags & MergeFlags.RemoveMissingItems) == MergeFlags.RemoveMissingItems)
            {
                // Missing names are collected before any removal, because the dictionary cannot be
                // changed while it is enumerated.
                var missing = new List<string>(this._sections.Count);
                foreach (var item in this._sections)
                {
                    if (!configuration.SectionExists(item.Key))
                    {
                        missing.Add(item.Key);
                    }
                }
                if (missing.Count > 0)
                {
                    foreach (var item in missing)
                    {
                        // Check if section still exists - it might be removed already as a dependent of another section, e.g. project section
                        // So, IsSectionExists() method gives an accurate result.
                        if (_sections.ContainsKey(item))
                            InternalRemoveSection(item);
                    }
                }
            }

            foreach (var section in configuration)
            {
                Section configSection;
                if (!_sections.TryGetValue(section.Name, out configSection))
                {
                    configSection = new Section(this, section.Name);
                    _sections.Add(configSection.Name, configSection);
                    // Read-only configurations add sections silently and do not mark themselves as
                    // modified.
                    if (!_readOnly)
                    {
                        SectionAdded?.Invoke(this, new SectionEventArgs(configSection));
                        _globalModification = true;
                    }
                }
                // Parameters are merged with the same flags, so one flag set controls both
                // sections and parameters.
                configSection.MergeCore(section, flags);
            }
        }
        #endregion

        #region Common search/modify/delete methods

        /// <summary>
        /// Gets the named section from this configuration.
        /// </summary>
        /// <param name="sectionName">The name of the section to retrieve.</param>
        /// <returns>The <see cref="Section"/> instance with the specified <paramref name="sectionName"/>.</returns>
        /// <exception cref="KeyNotFoundException">Section with the specified section name is not found.</exception>
        public Section this[string sectionName]
        {
            get
            {
                // Missing names throw KeyNotFoundException, unlike TryGetSection.
                return _sections[sectionName];
            }
        }

        /// <summary>
        /// Gets the named section from this configuration.
        /// </summary>
        /// <param name="sectionName">The name of the section to retrieve.</param>
        /// <param name="section">The <see cref="Section"/> instance with the specified <paramref name="sectionName"/>.</param>
        /// <returns><c>true</c> if the section is found; otherwise <c>false</c>.</returns>
        public bool TryGetSection(string sectionName, out Section section)
        {
            return _sections.TryGetValue(sectionName, out section);
        }

        /// <summary>
        /// Gets the configuration storage object associated with this configuration.
        /// </summary>
        /// <value>The configuration storage.</value>
        public IConfigurationStorage ConfigurationStorage
        {
            get { return _storage; }
        }

        /// <summary>
        /// Gets a value indicating whether this configuration is set to read-only mode.
        /// </summary>
        /// <value><c>true</c> if configuration is read-only; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// Read-only mode is determined by storage (if storage cannot write, then also read-only) or configuration.
        /// </remarks>
        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether manual save is enabled.
        /// </summary>
        /// <value><c>true</c> if manual save is enabled; otherwise, <c>false</c>.</value>
        public bool ManualSave
        {
            get;
        }

        /// <summary>
        /// Removes a section from the configuration.
        /// </summary>
        /// <param name="section">The section name.</param>
        public void RemoveSection(string section)
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            InternalRemoveSection(section);
        }

        private void InternalRemoveSection(string section)
        {
            Section configSection;
            Verify.Argument.IsTrue(_sections.TryGetValue(section, out configSection),
                                   "section", "Section not found.");

            // Parameters are cleared before the section is dropped, so ParamRemoved fires for each
            // of them.
            RemoveSection(configSection);
        }

        internal void RemoveSection(Section section)
        {
            section.Clear();
            _sections.Remove(section.Name);
            // Set directly, because once the section is gone no parameter flag is left to show the
            // removal.
            _globalModification = true;

            SectionRemoved?.Invoke(this, new SectionEventArgs(section));

            // Inside a BeginSave block this is delayed until EndSave, because the save count is
            // above 0.
            PerformSaveCheck();
        }

        /// <summary>
        /// Removes a parameter from the specified section.
        /// </summary>
        /// <param name="sectionName">The name of the section containing the parameter, or empty string "" for the default section.</param>
        /// <param name="paramName">The name of the parameter to remove.</param>
        public void RemoveParameter(string sectionName, string paramName)
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            Section section;
            Verify.Argument.IsTrue(_sections.TryGetValue(sectionName, out section), "sectionName",
                                   "Section not found.");

            section.RemoveParameter(paramName);
        }

        /// <summary>
        /// Removes all sections and parameters.
        /// </summary>
        public void Clear()
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            BeginSave();
            try
            {
                var handler = SectionRemoved;
                // Each section is cleared and reported while the dictionary still holds it. The
                // dictionary is emptied only after the loop.
                foreach (var item in _sections)
                {
                    item.Value.Clear();
                    if (handler != null)
                    {
                        handler(this, new SectionEventArgs(item.Value));
                    }
                }
                _sections.Clear();
            }
            finally
            {
                // EndSave saves once, if anything was modified.
                EndSave();
            }
        }

        /// <summary>
        /// Indicates whether the configuration has the specified section.
        /// </summary>
        /// <param name="sectionName">Section name</param>
        /// <returns><c>True</c> if the specified section exists; <c>False</c> otherwise.</returns>
        public bool SectionExists(string sectionName)
        {
            return _sections.ContainsKey(sectionName);
        }

        /// <summary>
        /// Indicates whether the configuration has the specified parameter.
        /// </summary>
        /// <param name="sectionName">Section name, or empty string "" for the default section.</param>
        /// <param name="paramName">Parameter name</param>
        /// <returns><c>True</c> if the specified parameter exists; <c>False</c> otherwise.</returns>
        public bool ParameterExists(string sectionName, string paramName)
        {
            Section s;
            if (!_sections.TryGetValue(sectionName, out s))
            {
                return false;
            }
            return s.ParameterExists(paramName);
        }

        /// <inheritdoc />
        public string[] GetSectionNames()
        {
            var names = new string[_sections.Count];

            var i = 0;
            foreach (var item in _sections)
            {
                names[i++] = item.Key;
            }
            return names;
        }

        /// <summary>
        /// Gets the parameter names associated with a named section.
        /// </summary>
        /// <param name="sectionName">The name of the section to inspect.</param>
        /// <returns>An array of the parameter names.</returns>
        public string[] GetParameterNames(string sectionName)
        {
            Section section;
            Verify.Argument.IsTrue(_sections.TryGetValue(sectionName, out section),
                                   "sectionName", "Section not found.");
            return section.GetParameterNames();
        }

        /// <inheritdoc />
        public int SectionCount
        {
            get { return _sections.Count; }
        }

        /// <inheritdoc />
        public int ParameterCount
        {
            get
            {
                // Counts parameters across all sections, visiting every section on each call.
                return _sections.Sum(kvp => kvp.Value.ParameterCount);
            }
        }
        #endregion

        #region Get methods

        /// <summary>
        /// Sets the specific parameter value in the specific configuration section. If the value is absent, the method will automatically add it to parameters.
        /// </summary>
        /// <typeparam name="T">The new parameter type.</typeparam>
        /// <param name="section">The section name to set parameter in.</param>
        /// <param name="paramName">The parameter name to be set.</param>
        /// <param name="paramValue">The parameter value to be set.</param>        
        public void SetValue<T>(string section, string paramName, T paramValue)
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            Section configSection;
            if (!_sections.TryGetValue(section, out configSection))
            {
                // A new section is added without setting _globalModification. It gets saved
                // through the new parameter's Modified flag and the save that SetValue triggers.
                configSection = new Section(this, section);
                _sections.Add(section, configSection);
                SectionAdded?.Invoke(this, new SectionEventArgs(configSection));
            }
            configSection.SetValue(paramName, paramValue);            
        }

        /// <summary>
        /// Returns the specific parameter value if found, otherwise returns a default value.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="sectionName">The name of the section containing the parameter.</param>
        /// <param name="paramName">The name of the parameter to get.</param>
        /// <param name="defaultValue">The value to return if the parameter does not exist.</param>
        /// <returns>Parameter value or a default value.</returns>
        public T GetValue<T>(string sectionName, string paramName, T defaultValue)
        {
            Section param;
            if (!_sections.TryGetValue(sectionName, out param))
            {
                return defaultValue;
            }
            return param.GetValue(paramName, defaultValue);
        }

        /// <summary>
        /// Returns the specific parameter value if found, otherwise returns the returns value of a delegate.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="sectionName">The name of the section containing the parameter.</param>
        /// <param name="paramName">The name of the parameter to get.</param>
        /// <param name="getDefaultValueDelegate">Delegate is used if the value is absent.</param>
        /// <returns>Parameter value or a default value.</returns>
        public T GetValue<T>(string sectionName, string paramName, Func<T> getDefaultValueDelegate)
        {
            Section param;
            if (!_sections.TryGetValue(sectionName, out param))
            {
                // The delegate runs only when the section is missing, so costly defaults are not
                // built for values that exist.
                return getDefaultValueDelegate();
            }
            return param.GetValue(paramName, getDefaultValueDelegate);
        }

        /// <summary>
        /// Returns the specific parameter value if found, otherwise returns null or a default value for the specific type.
        /// </summary>
        /// <typeparam name="T">The type of the parameter to return.</typeparam>
        /// <param name="sectionName">The name of the section containing the parameter.</param>
        /// <param name="paramName">The name of the parameter to get.</param>
        /// <returns>Parameter value or a null or a default value for the specific type.</returns>
        public T GetValue<T>(string sectionName, string paramName)
        {
            return this.GetValue(sectionName, paramName, default(T));
        }

        /// <inheritdoc />
        public object GetValue(string sectionName, string paramName, object defaultValue)
        {
            Section section;
            if (!_sections.TryGetValue(sectionName, out section))
            {
                return defaultValue;
            }
            return section.GetValue(paramName, defaultValue);
        }

        /// <inheritdoc />
        public object GetValue(string sectionName, string paramName)
        {
            return this.GetValue(sectionName, paramName, null);
        }

        /// <inheritdoc />
        public bool TryGetValue<T>(string sectionName, string paramName, ref T value)
        {
            Section section;
            if (!_sections.TryGetValue(sectionName, out section))
            {
                return false;
            }
            return section.TryGetValue(paramName, ref value);
        }

        /// <inheritdoc />
        public bool LoadObjectState<T>(string sectionName, string paramName, T obj)
        {
            return this.LoadObjectState(sectionName, paramName, obj, false);
        }

        /// <inheritdoc />
        public bool LoadObjectState<T>(string sectionName, string paramName, T obj, bool allowLoadDefaults)
        {
            Verify.Argument.IsNotNull(obj, "obj");

            Section section;
            if (_sections.TryGetValue(sectionName, out section))
            {
                return section.LoadObjectState<T>(paramName, obj, allowLoadDefaults);
            }

            // With no section, the object is always reset to defaults, even when allowLoadDefaults
            // is false. A found section resets only if that flag is true.
            SupportedTypes.ResetStateHelper<T>(this, obj);

            return false;
        }

        /// <inheritdoc />
        public void SaveObjectState<T>(string sectionName, string paramName, T obj)
        {
            Verify.Argument.IsNotNull(obj, "obj");
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            Section section;
            if (!_sections.TryGetValue(sectionName, out section))
            {
                // Saving creates the section if needed, as SetValue does.
                section = new Section(this, sectionName);
                _sections.Add(sectionName, section);
                SectionAdded?.Invoke(this, new SectionEventArgs(section));
            }
            section.SaveObjectState(paramName, obj);
        }

        /// <inheritdoc />
        public object CreateValue(string sectionName, string paramName)
        {
            Section section;
            if (_sections.TryGetValue(sectionName, out section))
                return section.CreateValue(paramName);

            return null;
        }

        /// <inheritdoc />
        public T CreateValue<T>(string sectionName, string paramName)
        {
            Section section;
            if (_sections.TryGetValue(sectionName, out section))
            {
                return section.CreateValue<T>(paramName);
            }
            return default(T);
        }

        #endregion

        #region Serialization

        /// <inheritdoc />
        public bool SupportsSerialization(Type type)
        {
            return _storage.SupportsSerialization(type);
        }

        #endregion

        #region Auto-Save Check/Modification

        internal void NotifyGlobalModification()
        {
            _globalModification = true;
        }

        internal void PerformSaveCheck()
        {
            // Read-only and manual-save configurations never save automatically. Manual save
            // requires ForceSave.
            if (this._readOnly) return;
            else if (this.ManualSave) return;

            // While a BeginSave block is open, saving waits for the outermost EndSave.
            if (_saveCount == 0 && Modified)
            {
                ForceSave();
            }
        }

        /// <summary>
        /// Begin a 'save' operation.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when the <see cref="Configuration"/> is read-only.</exception>
        public void BeginSave()
        {
            Verify.State.IsFalse(ReadOnly, "Configuration is read-only.");

            _saveCount++;
        }

        /// <summary>
        /// End a 'save' operation.
        /// </summary>
        public void EndSave()
        {
            EndSave(true);
        }

        private void EndSave(bool performSaveCheck)
        {
            // Unbalanced EndSave calls throw instead of driving the counter below zero.
            Verify.State.IsTrue((_saveCount > 0), "BeginSave() was not called.");
            _saveCount--;
            // Only the outermost EndSave may save. Inner ones only lower the count, for example
            // from 2 to 1.
            if (_saveCount == 0 & performSaveCheck)
            {
                PerformSaveCheck();
            }
        }

        /// <summary>
        /// Retrieves whether changes should be saved.
        /// </summary>
        public bool Modified
        {
            // Stops at the first modified parameter. In the worst case it walks every parameter in
            // every section.
            get
            {
                if (_globalModification)
                {
                    return true;
                }
                foreach (var section in _sections)
                {
                    foreach (var param in section.Value)
                    {
                        if (param.Modified)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Clears the configuration-wide flag and every parameter's Modified flag, so the
        /// configuration matches the storage.
        /// </summary>
        private void DropModificationFlags()
        {
            _globalModification = false;
            foreach (var section in _sections)
            {
                foreach (var param in section.Value)
                {
                    param.Modified = false;
                }
            }
        }
        #endregion Auto-Save Check/Modification

        private void OnConfigurationUpdated(object sender, EventArgs e)
        {
            // The reload runs before handlers are told, so they see the reloaded values.
            if (AutoReloadOnStorageUpdate)
                Reload();

            ConfigurationStorageUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves this configuration to another storage object.
        /// </summary>
        /// <param name="storage">Another storage object.</param>
        public void SaveTo(IConfigurationStorage storage)
        {
            Verify.Argument.IsNotNull(storage, "storage");

            // Writes to the other storage only. Modification flags stay as they are, so the own
            // storage is still seen as needing a save.
            storage.Serialize(this, _sections);
        }

        /// <summary>
        /// Forcefully saves the configuration to the storage.
        /// </summary>
        public void ForceSave()
        {
            if (_sections != null)
            {
                // Saving is raised before the write and Saved after it. If Serialize throws, Saved
                // is not raised and the flag stays set.
                Saving?.Invoke(this, EventArgs.Empty);

                _storage.Serialize(this, _sections);

                // The configuration-wide flag and every parameter's Modified flag are reset.
                DropModificationFlags();

                Saved?.Invoke(this, EventArgs.Empty);
            }
        }

        #region IEnumerable

        /// <summary>
        /// Returns an enumerator over the sections of this configuration.
        /// </summary>
        public IEnumerator<Section> GetEnumerator()
        {
            return _sections.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _sections.Values.GetEnumerator();
        }
        #endregion
    }
}
