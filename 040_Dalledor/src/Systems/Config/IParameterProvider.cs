/*
 * Named-parameter container that enumerates Parameter objects. It has add and remove events,
 * lookup by name, a count and a read-only flag. Values are set and read generically or as Object.
 * Objects can be saved into or loaded from a named parameter, and another provider can be merged
 * in.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Systems.Config {
    public interface IParameterProvider: IEnumerable<Parameter> {
        event EventHandler<ParameterEventArgs> ParamAdded;
        event EventHandler<ParameterEventArgs> ParamRemoved;

        Parameter this[String name] { get; }

        Int32 ParameterCount { get; }
        Boolean ReadOnly { get; }

        /// <summary>
        /// MergeFlags is a bit set, so options such as RemoveMissingItems and
        /// ChangeDuplicatedParameters can be combined in one merge.
        /// </summary>
        void Merge(IParameterProvider source, MergeFlags flags);
        void Merge(IParameterProvider source);

        void SetValue<T>(String paramName, T value);

        T GetValue<T>(String paramName, T defaultValue);
        T GetValue<T>(String paramName);
        /// <summary>
        /// This overload takes its default as a Func&lt;T&gt; delegate instead of a ready value.
        /// </summary>
        T GetValue<T>(String paramName, Func<T> getDefaultValueDelegate);

        Object GetValue(String paramName, Object defaultValue);
        Object GetValue(String paramName);

        Boolean TryGetValue<T>(String paramName, ref T value);

        Boolean LoadObjectState<T>(String name, T obj);
        void SaveObjectState<T>(String name, T obj);

        Object CreateValue(String paramName);
        T CreateValue<T>(String paramName);

        String[] GetParameterNames();

        void RemoveParameter(String name);
        Boolean ParameterExists(String name);

        new void Clear();
    }
}
