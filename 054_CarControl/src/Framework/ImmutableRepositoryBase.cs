using System.Collections.Generic;
using System.Linq;

using Dalledor;



namespace CarControl.Framework
{
	/// <summary>
	/// Provides a base class for creating immutable repositories of items.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	public class ImmutableRepositoryBase<T> : IImmutableRepository<T>
		where T : class, INamed
	{
		/// <summary>
		/// Holds a snapshot taken at construction, so later changes to the source collection are
		/// never seen.
		/// </summary>
		private readonly IReadOnlyList<T> _collection;


		/// <summary>
		/// Gets the collection of items in the repository.
		/// </summary>
		public IReadOnlyCollection<T> Collection => _collection;


		/// <summary>
		/// Finds an item in the repository by its name.
		/// </summary>
		/// <param name="name">The name of the item to find.</param>
		/// <returns>The item with the specified name, or null if not found.</returns>
		public T FindByName (string name)
		{
			// Returns the first match only, compared case-sensitively.
			return Collection.FirstOrDefault(f => f.Name == name);
		}

		/// <summary>
		/// Finds an item in the repository by its type.
		/// </summary>
		/// <param name="type">The type of the item to find.</param>
		/// <returns>The item with the specified type, or null if not found.</returns>
		public T FindByType (System.Type type)
		{
			// Matches the given type or any type derived from it.
			return Collection.FirstOrDefault(f => type?.IsInstanceOfType(f) == true);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImmutableRepositoryBase{T}"/> class with the specified collection of items.
		/// </summary>
		/// <param name="items">The collection containing the items to be included in the repository.</param>
		public ImmutableRepositoryBase (IReadOnlyCollection<T> items)
		{
			Verify.Argument.IsNotNull(items, nameof(items));

			// Copies into a new array wrapped read-only, so neither the caller nor consumers can
			// change the contents.
			_collection = System.Array.AsReadOnly(items.ToArray());
		}
	}
}
