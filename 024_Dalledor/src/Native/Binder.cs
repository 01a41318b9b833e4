/*
 * Wires native entry points into fields by reflection. Each static field of a type, or each
 * instance field of an object, is looked up in a Library by the field's own name, but only when
 * the field is not const and its type is IntPtr or a delegate. A found address is stored as is in
 * IntPtr fields, or wrapped with Marshal.GetDelegateForFunctionPointer for delegate fields. A
 * missing address throws MissingMethodException unless the field carries OptionalImportAttribute;
 * in that case the field keeps its current value.
 */
namespace Native
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Native;

    /// <summary>
    /// Binds members of classes with methods to the native library.
    /// </summary>
    internal static class Binder
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsOptional(MemberInfo member)
        {
            return member.GetCustomAttribute<OptionalImportAttribute>() != null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void BindMethod(FieldInfo field, object instance, IntPtr ptr)
        {
            // A zero pointer means the lookup found no symbol with the field's name.
            if (ptr == IntPtr.Zero)
            {
                //
                // Method not available in this native library. 
                //

                if (!IsOptional(field))
                    throw new MissingMethodException(field.DeclaringType?.Name + ": " + field.Name + " not found.");

                return;
            }

            if (field.FieldType == typeof(IntPtr))
                field.SetValue(instance, ptr);
            else
                field.SetValue(instance, Marshal.GetDelegateForFunctionPointer(ptr, field.FieldType));
        }

        /// <summary>
        /// Only non-constant IntPtr or delegate fields take part in binding; every other field is
        /// left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool CanBind(FieldInfo field)
        {
            // IsSubclassOf(MulticastDelegate) accepts every declared delegate type. It rejects the
            // abstract Delegate and MulticastDelegate types themselves.
            if (field.IsLiteral || (field.FieldType != typeof(IntPtr) && !field.FieldType.IsSubclassOf(typeof(MulticastDelegate))))
                return false;


            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void BindMethods(Library library, FieldInfo[] fields, object instance)
        {
            foreach (FieldInfo field in fields)
            {
                if (CanBind(field) == false)
                    continue;

                BindMethod(field, instance, library.GetFunctionPointer(field.Name));
            }
        }

        public static void BindMethods(Library library, Type type)
        {
            // The null instance passed below makes FieldInfo.SetValue write static fields.
            FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            BindMethods(library, fields, null);
        }

        public static void BindMethods(Library library, object instance)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            // These flags return the runtime type's own instance fields and its inherited public,
            // protected and internal ones, but not the private fields of base classes.
            FieldInfo[] fields = instance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            BindMethods(library, fields, instance);
        }
    }
}
