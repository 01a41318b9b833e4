/*
 * Pairs a field value with an optional numeric key and gives the pair value equality. Two
 * specifications match only when the default comparer finds the fields equal and the keys are
 * either both absent or both hold the same number. The static Create lets the field type be
 * inferred.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace CarControl.DataStorage
{
    public static class FieldSpecification
    {
        public static FieldSpecification<TField> Create<TField>(TField field, long? customKey = null)
        {
            return new FieldSpecification<TField>(field, customKey);
        }
    }

    public struct FieldSpecification<TField> : IEquatable<FieldSpecification<TField>>
    {
        public FieldSpecification(TField field, long? customKey = null)
        {
            Field = field;
            CustomKey = customKey;
        }

        public TField Field { get; }

        public long? CustomKey { get; }

        public bool HasCustomKey => CustomKey.HasValue;

        public override bool Equals(object obj)
        {
            // A null object or a value of another type gives false.
            if (obj is FieldSpecification<TField> fieldSpecification) return this == fieldSpecification;

            return false;
        }

        public override int GetHashCode()
        {
            // The field's hash is multiplied by 33, since * binds tighter than ^, and then XORed
            // with the key's hash when a key is present. For example, a field hash of 2 with no
            // key gives 66. A null reference-type Field makes this throw.
            return Field.GetHashCode() * 33 ^ (CustomKey.HasValue ? CustomKey.GetHashCode() : 0);
        }

        public static bool operator ==(FieldSpecification<TField> a, FieldSpecification<TField> b)
        {
            // Comparing GetValueOrDefault alone would treat "no key" and "key 0" as equal, because
            // both yield 0. HasValue is compared too, so those two cases differ.
            return EqualityComparer<TField>.Default.Equals(a.Field, b.Field) &&
                   a.CustomKey.GetValueOrDefault() == b.CustomKey.GetValueOrDefault() &&
                   a.CustomKey.HasValue == b.CustomKey.HasValue;
        }

        public static bool operator !=(FieldSpecification<TField> a, FieldSpecification<TField> b)
        {
            return !(EqualityComparer<TField>.Default.Equals(a.Field, b.Field) &&
                     a.CustomKey.GetValueOrDefault() == b.CustomKey.GetValueOrDefault() &&
                     a.CustomKey.HasValue == b.CustomKey.HasValue);
        }

        public bool Equals(FieldSpecification<TField> other)
        {
            return this == other;
        }
    }
}
