/*
 * Filters database-to-directory references either by optional ids with include flags, or by a
 * caller-supplied expression. Each constructor fills only its own group of members, and the
 * members of the other group keep their defaults.
 */
using Dalledor;
using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    public sealed class VehicleDatabaseReferenceFilter : IFilter, IFilter<IVehicleDatabaseToDataDirectoryReference>
    {
        public long? Id { get; }
        public long? DatabaseId { get; }
        public long? DataDirectoryReferenceId { get; }
        public bool IncludeVehicleDatbase { get; }
        /// <summary>
        /// This is the only property here with a public setter, so the flag can be changed after
        /// construction.
        /// </summary>
        public bool IncludeDataDirectoryReference { get; set; }

        /// <summary>
        /// This constructor leaves Predicate and Expression null, and both include flags default to
        /// true.
        /// </summary>
        public VehicleDatabaseReferenceFilter(
            long? id = null,
            long? databaseId = null,
            long? directoryReferenceId = null,
            bool includeVehicleDatabase = true,
            bool includeDataDirectoryReference = true)
        {
            this.Id = id;
            this.DatabaseId = databaseId;
            this.DataDirectoryReferenceId = directoryReferenceId;
            this.IncludeVehicleDatbase = includeVehicleDatabase;
            this.IncludeDataDirectoryReference = includeDataDirectoryReference;
        }

        public Func<IVehicleDatabaseToDataDirectoryReference, bool> Predicate { get; }
        public Expression<Func<IVehicleDatabaseToDataDirectoryReference, bool>> Expression { get; }

        /// <summary>
        /// A null expression is accepted silently and leaves both members null. The id properties
        /// stay null and the include flags stay false here, unlike the default of true in the other
        /// constructor.
        /// </summary>
        public VehicleDatabaseReferenceFilter(Expression<Func<IVehicleDatabaseToDataDirectoryReference, bool>> expression)
        {
            if (expression != null)
            {
                this.Expression = expression;
                // The expression is compiled once, at construction, so Predicate and Expression
                // always describe the same test.
                this.Predicate = expression.Compile();
            }
        }
    }
}
