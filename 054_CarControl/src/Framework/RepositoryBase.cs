using System.Collections.Generic;
using System.Linq;

using Dalledor;



namespace CarControl.Framework
{
	/// <summary>
	/// Provides a base implementation of a repository.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	public class RepositoryBase<T>
			: IRepository<T>
		where T : class, INamed
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RepositoryBase{T}"/> class with the specified collection of items.
		/// </summary>
		/// <param name="collection">The collection containing the items to be included in the repository.</param>
		public RepositoryBase (IReadOnlyCollection<T> collection)
		{
			// Items are looked up live in the collection that was passed, so later changes to it
			// show up in the results.
			Verify.Argument.IsNotNull(collection, nameof(collection));

			Collection = collection;
		}


		/// <summary>
		/// Gets a read-only collection of items in the repository.
		/// </summary>
		public virtual IReadOnlyCollection<T> Collection { get; set; }


		/// <summary>
		/// Finds an item in the repository by its name.
		/// </summary>
		/// <param name="name">The name of the item to find.</param>
		/// <returns>The item with the specified name, or null if not found.</returns>
		public T FindByName (string name)
		{
			// Returns the first item whose name matches with ordinal, case-sensitive equality; any
			// later duplicates are never returned.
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
	}
}
