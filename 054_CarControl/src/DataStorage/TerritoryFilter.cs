using Dalledor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Represents the <see cref="ITerritory"/> filter.
    /// </summary>
    public sealed class TerritoryFilter : IFilter, IFilter<ITerritory>
    {
        /// <summary>
        /// Fdiltering territory unique identifier. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public long? Id { get; }

        /// <summary>
        /// Filtering territory name. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public string Name { get; }

        /// <summary>
        /// Filtering territory description. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public string Description { get; }

        /// <summary>
        /// Filtering territory comment. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public string Comment { get; }

        /// <summary>
        /// Filtering territory server unique identifier. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public long? ServerId { get; }

        /// <summary>
        /// Filtering territory order unique identifier. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public int? OrderId { get; }

        /// <summary>
        /// Filtering territory unique identifiers. Can be <c>null</c>.
        /// </summary>
        public IReadOnlyList<long> Ids { get; }

        /// <summary>
        /// Creates a new instance of <see cref="TerritoryFilter"/> with the specified parameters.
        /// </summary>
        /// <param name="id">Filtering territory unique identifier. Can be <c>null</c>.</param>
        /// <param name="name">Filtering territory name. Can be <c>null</c>.</param>
        /// <param name="description">Filtering territory description. Can be <c>null</c>.</param>
        /// <param name="comment">Filtering territory comment. Can be <c>null</c>.</param>
        /// <param name="serverId">Filtering territory server unique identifier. Can be <c>null</c>.</param>
        /// <param name="orderId">Filtering territory order unique identifier. Can be <c>null</c>.</param>
        /// <param name="ids">Filtering territory unique identifiers. Can be <c>null</c>.</param>
        public TerritoryFilter(
            long? id = null,
            string name = null,
            string description = null,
            string comment = null,
            long? serverId = null,
            int? orderId = null,
            IReadOnlyList<long> ids = null)
        {
            // Null criteria are not applied; with this constructor Predicate and Expression stay
            // null.
            Id = id;
            Name = name;
            Description = description;
            Comment = comment;
            ServerId = serverId;
            OrderId = orderId;
            Ids = ids;
        }

        /// <inheritdoc />
        public Func<ITerritory, bool> Predicate { get; }

        /// <inheritdoc />
        public Expression<Func<ITerritory, bool>> Expression { get; }

        /// <summary>
        /// Creates a new instance of <see cref="TerritoryFilter"/> with the specified <paramref name="expression"/> filter expression.
        /// </summary>
        /// <param name="expression">The expression to filter <see cref="ITerritory"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown if the <paramref name="expression"/> is <c>null</c>.</exception>
        public TerritoryFilter(Expression<Func<ITerritory, bool>> expression)
        {
            // Unlike VehicleDatabaseReferenceFilter, a null expression throws here.
            Verify.Argument.IsNotNull(expression, nameof(expression));

            Expression = expression;
            Predicate = expression.Compile();
        }
    }
}
