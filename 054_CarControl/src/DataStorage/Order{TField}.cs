/*
 * Holds the sequence of OrderSpecification items that says how entities are sorted. Every
 * constructor fills a private list, and OrderBy exposes that list only as IReadOnlyList.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Defines how entities form a sequence
    /// </summary>
    /// <typeparam name="TField">Represents primary key of entity</typeparam>
    public sealed class Order<TField>
    {
        private readonly List<OrderSpecification<TField>> _orderBy;

        public Order()
        {
            _orderBy = new List<OrderSpecification<TField>>();
        }

        public Order(OrderSpecification<TField> orderBy)
        {
            _orderBy = new List<OrderSpecification<TField>> { orderBy };
        }

        public Order(IEnumerable<OrderSpecification<TField>> orderBy)
        {
            Argument.IsNotNull(orderBy, nameof(orderBy));

            // The sequence is copied into a new list, so later changes to the caller's collection
            // do not change this order.
            _orderBy = new List<OrderSpecification<TField>>(orderBy);
        }

        public IReadOnlyList<OrderSpecification<TField>> OrderBy
        {
            get { return _orderBy; }
        }

        /// <summary>
        /// One shared instance with an empty list, that is no sort specification, is created per
        /// TField.
        /// </summary>
        public static Order<TField> Default { get; } = new Order<TField>();
    }
}
