using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents a filter pad.
	/// </summary>
	public sealed class FilterPad
	{
		#region Constructors
		/// <summary>
		/// Pads are immutable snapshots; Index is the pad's position within its input or output
		/// list.
		/// </summary>
		internal FilterPad(FilterPadDirection direction, Int32 index, String name, MediaType mediaType)
		{
			Direction = direction;
			Index = index;
			Name = name;
			MediaType = mediaType;
		}
		#endregion

		#region Index
		/// <summary>
		/// Gets this pad index.
		/// </summary>
		public Int32 Index { get; }
		#endregion

		#region Name
		/// <summary>
		/// Gets this pad name.
		/// </summary>
		public String Name { get; }
		#endregion

		#region MediaType
		/// <summary>
		/// Gets media type, supported by this pad.
		/// </summary>
		public MediaType MediaType { get; }
		#endregion

		#region Direction
		/// <summary>
		/// Gets <see cref="FilterPadDirection"/> of this pad.
		/// </summary>
		public FilterPadDirection Direction { get; }
		#endregion

		#region ToString
		/// <summary>
		/// Returns this pad's name.
		/// </summary>
		/// <returns>The <see cref="Name"/> property value.</returns>
		public override String ToString()
			=> Name;
		#endregion
	}
}
