using FFmpeg;
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents a filter.
	/// </summary>
	public class Filter
	{
		#region Fields
		private readonly unsafe AVFilter* _filter;
		#endregion
		#region Constructors

		/// <summary>
		/// Name, description, pads and class are copied when the wrapper is built; only Flags is
		/// read from native memory on each access.
		/// </summary>
		internal unsafe Filter(AVFilter* filter)
		{
			_filter = filter;

			Name = Utility.AsManagedString(filter->name);
			Description = Utility.AsManagedString(filter->description);
			Inputs = new FilterPadsCollection(FilterPadDirection.Input, filter->inputs);
			Outputs = new FilterPadsCollection(FilterPadDirection.Output, filter->outputs);
			// The private class may be absent, so the non-required lookup is used and Class can be
			// null.
			Class = Library.ClassesLookup.GetWrapper(filter->priv_class);
		}
		#endregion
		#region Pointers
		internal unsafe AVFilter* Pointer => _filter;
		#endregion

		#region Name
		/// <summary>
		/// Gets string representation of the object.
		/// </summary>
		public String Name { get; }
		#endregion

		#region Description
		/// <summary>
		/// Gets string description of the object.
		/// </summary>
		public String Description { get; }
		#endregion

		#region Flags
		/// <summary>
		/// Gets flags on the object.
		/// </summary>
		public unsafe FilterFlags Flags => (FilterFlags)Pointer->flags;
		#endregion

		#region Inputs
		/// <summary>
		/// Gets the collection of inputs.
		/// </summary>
		public FilterPadsCollection Inputs { get; }
		#endregion

		#region Outputs
		/// <summary>
		/// Gets the collection of outputs.
		/// </summary>
		public FilterPadsCollection Outputs { get; }
		#endregion

		#region Class
		/// <summary>
		/// Gets <see cref="Class"/> instance, that represents metadata of a objects of that type.
		/// </summary>
		public Class Class { get; }
		#endregion

		#region ToString
		/// <summary>
		/// Returns string representation of current object (which is exacltly the same as should be passed to the corresponding function).
		/// </summary>
		/// <returns><see cref="Name"/> property value.</returns>
		public override String ToString()
			=> Name;
		#endregion
	}
}
