/*
 * Fills a type's static fields, or an object's instance fields, with native function addresses,
 * using each field's name as the export name to look up in a Library. Fields that are constant, or
 * are neither IntPtr nor a delegate type, are skipped. A missing export throws unless the field
 * carries OptionalImport, in which case the field keeps its current value.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Native {
    internal static class Binder {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsOptional(MemberInfo member)
            => member.GetCustomAttribute<OptionalImportAttribute>() is not null;
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void BindMethod(FieldInfo field, object? instance, IntPtr ptr) {
            if (ptr == IntPtr.Zero) {
                if (!IsOptional(field))
                    throw new MissingMethodException($"{field.DeclaringType?.Name}: {field.Name} not found.");
                return;
            }
            
            // IntPtr fields get the raw address; any other field that reaches this point is a
            // delegate type and gets a marshalled delegate wrapping that address.
            if (field.FieldType == typeof(IntPtr)) {
                field.SetValue(instance, ptr);
                return;
            }
            field.SetValue(instance, Marshal.GetDelegateForFunctionPointer(ptr, field.FieldType));
        }

        /// <summary>
        /// Only non-constant fields of type IntPtr or of a delegate type are bound; every other field is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool CanBind(FieldInfo field) => !(field.IsLiteral || (field.FieldType != typeof(IntPtr) && !field.FieldType.IsSubclassOf(typeof(MulticastDelegate))));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void BindMethods(Library library, FieldInfo[] fields, object? instance) {
            foreach (var field in fields) {
                if (!CanBind(field))
                    continue;
                BindMethod(field, instance, library.GetFunctionPointer(field.Name));
            }
        }

        /// <summary>
        /// Binds static fields only, so SetValue receives a null instance.
        /// </summary>
        public static void BindMethods(Library library, Type type)
            => BindMethods(library, type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public), null);

        public static void BindMethods(Library library, object? instance) {
            if (instance is null)
                throw new ArgumentNullException(nameof(instance));
            // Uses the runtime type of the instance, so fields declared on a derived type are
            // bound too.
            BindMethods(library, instance.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance), instance);
        }
    }
}
