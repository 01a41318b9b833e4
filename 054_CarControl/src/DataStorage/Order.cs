/*
 * Builds an Order<TField> from one field and a sort direction, optionally with a custom key, or
 * from an array of fields that share one direction. Each overload wraps its arguments in an
 * OrderSpecification<TField> and passes it to the Order<TField> constructor, so the direction
 * mapping and its check happen in OrderSpecification.
 */
using Dalledor.Verify;
using System;
using System.ComponentModel;

namespace CarControl.DataStorage
{
    public static class Order
    {
        public static Order<TField> By<TField>(TField field, SortDirection direction)
        {
            return new Order<TField>(new OrderSpecification<TField>(field, direction));
        }

        public static Order<TField> By<TField>(TField field, ListSortDirection direction)
        {
            return new Order<TField>(new OrderSpecification<TField>(field, direction));
        }

        public static Order<TField> By<TField>(TField field, long? customKey, SortDirection direction)
        {
            return new Order<TField>(new OrderSpecification<TField>(field, customKey, direction));
        }

        public static Order<TField> By<TField>(TField field, long? customKey, ListSortDirection direction)
        {
            return new Order<TField>(new OrderSpecification<TField>(field, customKey, direction));
        }

        /// <summary>
        /// A null array is rejected by Argument.IsNotNull, and an empty array gives an Order with
        /// no specifications. ConvertAll keeps the array order, so parameters[0] becomes
        /// OrderBy[0], and so on.
        /// </summary>
        public static Order<TField> ByMany<TField>(TField[] parameters, ListSortDirection direction)
        {
            Argument.IsNotNull(parameters, nameof(parameters));
            return new Order<TField>(Array.ConvertAll(parameters, p => new OrderSpecification<TField>(p, direction)));
        }
    }
}
