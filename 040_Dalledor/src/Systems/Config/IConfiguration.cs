/*
 * Section-based configuration store. It enumerates Section objects and addresses each value by
 * section name and parameter name. Events report added and removed sections, storage updates and
 * saves. Values are read and written generically or as Object, and whole objects can be saved into
 * or loaded from a parameter. Persistence runs through BeginSave, EndSave, ForceSave, and SaveTo
 * with an IConfigurationStorage.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Systems.Config {
    public interface IConfiguration: IEnumerable<Section> {
        event EventHandler ConfigurationStorageUpdated;
        event EventHandler<SectionEventArgs> SectionAdded;
        event EventHandler<SectionEventArgs> SectionRemoved;
        event EventHandler Saved;

        void BeginSave();
        void EndSave();
        void ForceSave();
        void SaveTo(IConfigurationStorage storage);

        new void Clear();
        void Reload();

        Boolean ReadOnly { get; }
        Boolean ManualSave { get; }
        Boolean Modified { get; }
        Int32 SectionCount { get; }

        String[] GetSectionNames();

        Section this[String name] {get;}

        Boolean SectionExists(String sectionName);
        void RemoveSection(String sectionName);

        Int32 ParameterCount { get; }


        String[] GetParameterNames(String sectionName);

        Boolean ParameterExists(String sectionName, String paramName);
        void RemoveParameter(String sectionName, String paramName);

        void SetValue<T>(String sectionName, String paramName, T paramValue);
        void SaveObjectState<T>(String sectionName, String paramName, T obj);

        /// <summary>
        /// Reads come with or without a default value. The Object forms mirror the generic ones for
        /// callers that have no type argument to supply.
        /// </summary>
        T GetValue<T>(String sectionName, String paramName, T defaultValue);
        T GetValue<T>(String sectionName, String paramName);

        Object GetValue(String sectionName, String paramName, Object defaultValue);
        Object GetValue(String sectionName, String paramName);

        /// <summary>
        /// The value is passed by ref, so the caller's existing value goes in and may be replaced.
        /// The Boolean result reports the outcome.
        /// </summary>
        Boolean TryGetValue<T>(String sectionName, String paramName, ref T value);

        Boolean LoadObjectState<T>(String sectionName, String paramName, T obj);

        /// <summary>
        /// CreateValue has both an Object form and a generic form, unlike a plain read through
        /// GetValue.
        /// </summary>
        Object CreateValue(String sectionName, String paramName);
        T CreateValue<T>(String sectionName, String paramName);
    }
}
