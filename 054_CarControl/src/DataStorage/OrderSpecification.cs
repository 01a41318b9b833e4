/*
 * Pairs a FieldSpecification, made of a field and an optional custom key, with a SortDirection.
 * Constructors that take a ListSortDirection map it onto SortDirection, and the overloads without
 * a key chain to the keyed ones with a null custom key.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Represents a sequence element order specification.
    /// </summary>
    /// <typeparam name="TField">Represents primary key of entity.</typeparam>
    public struct OrderSpecification<TField>
    {
        public OrderSpecification(TField field, long? customKey, SortDirection direction)
        {
            FieldSpecification = new FieldSpecification<TField>(field, customKey);
            Direction = direction;
        }

        /// <summary>
        /// Chains with default(long?), that is a null custom key, so the specification differs from
        /// the keyed form only in the key.
        /// </summary>
        public OrderSpecification(TField field, SortDirection direction)
            : this(field, default(long?), direction)
        {
        }

        public OrderSpecification(TField field, long? customKey, ListSortDirection direction)
        {
            FieldSpecification = new FieldSpecification<TField>(field, customKey);
            // Only Ascending and Descending are mapped. Any other integer cast to
            // ListSortDirection, for example (ListSortDirection)5, throws ArgumentException, with
            // the message formatted in invariant culture.
            switch (direction)
            {
                case ListSortDirection.Ascending:
                    Direction = SortDirection.Ascending;
                    break;
                case ListSortDirection.Descending:
                    Direction = SortDirection.Descending;
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown ListSortDirection value: {0}", direction));
            }
        }

        public OrderSpecification(TField field, ListSortDirection direction)
            : this(field, default(long?), direction)
        {
        }

        public SortDirection Direction { get; }

        public FieldSpecification<TField> FieldSpecification { get; }
    }
}
