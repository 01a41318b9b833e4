/*
 * Decides whether a method or constructor can be called with a set of candidate values, and if so
 * builds its argument array. For each parameter, the first candidate that accepts it is used;
 * failing that, the parameter's declared default. One parameter left without a value rejects the
 * whole member. FindInvokableConstructors applies this to each instance constructor of a type and
 * yields the ones that match.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dalledor.Reflection
{
	public static class ParameterValueMatcher
    {
        private static bool MatchParameterValue(ParameterInfo parameterInfo, IEnumerable<IParameterValue>? parameterValues, out object? value)
        {
            if (parameterValues != null)
            {
                foreach (var parameterValue in parameterValues)
                {
                    // Null entries are skipped and candidates are tried in enumeration order. The
                    // sequence is enumerated again for every parameter, and one candidate can fill
                    // several parameters, since nothing marks it as used.
                    if (parameterValue != null && parameterValue.TryGetValueFor(parameterInfo, out value))
                        return true;
                }
            }
            // An optional parameter falls back to its declared default only when no candidate
            // accepted it.
            if (parameterInfo.HasDefaultValue)
            {
                value = parameterInfo.DefaultValue;
                return true;
            }
            value = default;
            return false;
        }

        private static bool TryMatchParameterValues(IReadOnlyList<ParameterInfo>? parameters, IEnumerable<IParameterValue>? parameterValues, out object?[]? matchedValues)
        {
            // A member with no parameters always matches, and its argument array is null rather
            // than empty.
            if (parameters == null || parameters.Count == 0)
            {
                matchedValues = null;
                return true;
            }

            matchedValues = null;
            for (var i = 0; i < parameters.Count; i++)
            {
                if (!MatchParameterValue(parameters[i], parameterValues, out var matchedValue))
                {
                    matchedValues = null;
                    return false;
                }
                // The array is created on the first matched parameter, so a member that fails at
                // the first parameter allocates nothing.
                if (matchedValues == null)
                    matchedValues = new object?[parameters.Count];
                matchedValues[i] = matchedValue;
            }
            return true;
        }

        public static MatchedMethod? TryMatchMethod(MethodInfo method, IEnumerable<IParameterValue>? parameterValues)
        {
            Verify.Argument.IsNotNull(method, nameof(method));
            if (TryMatchParameterValues(method.GetParameters(), parameterValues, out var arguments))
                return new MatchedMethod(method, arguments);
            return null;
        }

        public static MatchedConstructor? TryMatchConstructor(ConstructorInfo constructor, IEnumerable<IParameterValue>? parameterValues)
        {
            Verify.Argument.IsNotNull(constructor, nameof(constructor));
            if (TryMatchParameterValues(constructor.GetParameters(), parameterValues, out var arguments))
                return new MatchedConstructor(constructor, arguments);
            return null;
        }

        /// <summary>
        /// This is an iterator, so the null check on type and every constructor test run only as
        /// the caller enumerates, not at the call.
        /// </summary>
        public static IEnumerable<MatchedConstructor> FindInvokableConstructors(Type type, IEnumerable<IParameterValue>? parameterValues, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance)
        {
            Verify.Argument.IsNotNull(type, nameof(type));
            
            var constructors = type.GetConstructors(flags);
            foreach (var constructor in constructors)
            {
                // This skips a type initializer, which GetConstructors can return when the flags
                // include BindingFlags.Static.
                if (constructor.IsStatic)
                    continue;
                var matched = TryMatchConstructor(constructor, parameterValues);
                if (matched != null)
                    yield return matched;
            }
        }
    }
}
