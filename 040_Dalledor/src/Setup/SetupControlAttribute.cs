/*
 * Links a class to a setup control provider type and builds controls from it by reflection.
 * GetSetupControl finds the attribute on the object's runtime type or a base class. It creates a
 * new provider through that type's public parameterless constructor and asks it for a control, and
 * any missing piece yields null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Dalledor.Setup
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class SetupControlAttribute : Attribute
    {
        [return: MaybeNull]
        public static ISetupControl GetSetupControl([NotNull] object obj)
        {
            Verify.Argument.IsNotNull(obj, nameof(obj));

            var attribute = (SetupControlAttribute)Attribute
                .GetCustomAttribute(obj.GetType(), typeof(SetupControlAttribute));
            var provider = attribute?.CreateControlProvider();
            if (provider == null)
                return null;
            return provider.CreateControl(obj);
        }


        public SetupControlAttribute([NotNull] Type controlProviderType)
        {
            ControlProviderType = controlProviderType;
        }


        public Type ControlProviderType { get; }

        [return: MaybeNull]
        public ISetupControlProvider CreateControlProvider()
        {
            // Returns null rather than throwing when the type is null, does not implement
            // ISetupControlProvider, or lacks a public parameterless constructor.
            if (ControlProviderType == null)
                return null;
            if (!typeof(ISetupControlProvider).IsAssignableFrom(ControlProviderType))
                return null;
            var ctor = ControlProviderType.GetConstructor(Type.EmptyTypes);
            if (ctor == null)
                return null;
            return (ISetupControlProvider)ctor.Invoke(null);
        }
    }
}
