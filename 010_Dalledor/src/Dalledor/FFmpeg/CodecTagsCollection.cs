using FFmpeg;
using Dalledor.FFmpeg.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Provides mapping from <see cref="CodecID"/> to codec tag and vice versa. <br />
	/// Value for <see cref="Tag"/> depends on type of collection - video codecs have video FourCC, audio codecs - WAVE ID.
	/// </summary>
	/// <param name="Id"><see cref="CodecID">Codec identifier</see>.</param>
	/// <param name="Tag">Codec tag - FourCC or WAVE ID.</param>
	public record CodecTag(CodecID Id, Int32 Tag);

	/// <summary>
	/// Collection of <see cref="CodecTag"/> instances.
	/// </summary>
	public class CodecTagsCollection : IReadOnlyList<CodecTag>
	{
		#region Fields
		/// <summary>
		/// Points into native memory not owned by this collection; it is only read and never freed
		/// here.
		/// </summary>
		private readonly unsafe AVCodecTag* _tags;
		private readonly Int32 _length;
		#endregion

		#region Constructors
		internal unsafe CodecTagsCollection(AVCodecTag* tags)
		{
			_tags = tags;
			// The native array is terminated by an entry whose id is zero; the count stops there,
			// so the terminator is never exposed. An array whose first id is zero yields Count 0.
			for (Int32 index = 0;; index += 1)
				if ((UInt32)tags[index].id == 0)
				{
					_length = index;
					break;
				}
		}
		#endregion

		#region Count
		/// <inheritdoc/>
		public Int32 Count => _length;
		#endregion

		#region This
		/// <inheritdoc/>
		public unsafe CodecTag this[Int32 index]
		{
			get
			{
				// Bounds are checked against the counted length, so the zero-id terminator cannot
				// be read through the indexer.
				Verify.Argument.IsValidIndex(_length, index, nameof(index));
				return new CodecTag(Id: (CodecID)_tags[index].id, Tag: _tags[index].tag);
			}
		}
		#endregion

		#region Enumeration
		/// <summary>
		/// Returns a struct enumerator so that foreach over the concrete type avoids boxing.
		/// </summary>
		public unsafe Enumerator GetEnumerator()
			=> new Enumerator(_tags, _length);

		IEnumerator<CodecTag> IEnumerable<CodecTag>.GetEnumerator()
			=> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();
		#endregion

		#region Enumerator
		/// <summary>
		/// Enumerates <see cref="CodecTag"/> instances from <see cref="CodecTagsCollection"/>.
		/// </summary>
		public struct Enumerator : IEnumerator<CodecTag>
		{
			#region Fields
			private readonly unsafe AVCodecTag* _tags;
			private readonly Int32 _length;
			private Int32 _index;
			#endregion

			#region Constructors
			internal unsafe Enumerator(AVCodecTag* tags, Int32 length)
			{
				_tags = tags;
				_length = length;
				// Starts before the first element; Current is valid only after MoveNext has
				// returned true.
				_index = -1;
			}
			#endregion

			#region Current
			/// <inheritdoc/>
			Object IEnumerator.Current => Current;

			/// <inheritdoc/>
			public unsafe CodecTag Current
			{
				get
				{
					// No bounds check here; reading Current before MoveNext or after it returned
					// false reads outside the counted entries.
					return new CodecTag(Id: (CodecID)_tags[_index].id, Tag: _tags[_index].tag);
				}
			}
			#endregion

			#region MoveNext
			/// <inheritdoc/>
			public Boolean MoveNext()
				=> (_index += 1) < _length;
			#endregion

			#region Reset
			/// <inheritdoc/>
			public void Reset()
			{
				_index = -1;
			}
			#endregion

			#region Dispose
			/// <inheritdoc/>
			public void Dispose()
			{
			}
			#endregion
		}
		#endregion
	}

	/// <summary>
	/// Collection of <see cref="CodecTagsCollection"/> instances.
	/// </summary>
	public class CodecTagsCollections : IReadOnlyList<CodecTagsCollection>
	{
		#region Fields
		/// <summary>
		/// Returns collection instance which does not contain any value.
		/// </summary>
		internal static unsafe CodecTagsCollections Empty { get; } = new CodecTagsCollections(null);
		#endregion

		#region Private fields
		private readonly CodecTagsCollection[] _collections;
		#endregion

		#region Constructors
		/// <summary>
		/// Takes a null-terminated array of tag-table pointers. A null argument or an empty array
		/// gives the shared empty array rather than a new allocation.
		/// </summary>
		internal unsafe CodecTagsCollections(AVCodecTag** tags)
		{
			Int32 count;
			if (tags == null)
				count = 0;
			else
			{
				count = 0;
				// Counts entries up to the first null pointer; each non-null entry is wrapped as
				// its own collection.
				while (tags[count] != null)
					count += 1;
			}

			if (count == 0)
				_collections = Preallocated<CodecTagsCollection>.EmptyArray;
			else
			{
				_collections = new CodecTagsCollection[count];
				for (Int32 index = 0; index < _collections.Length; index++)
					_collections[index] = new CodecTagsCollection(tags[index]);
			}
		}
		#endregion

		#region Count
		/// <inheritdoc/>
		public Int32 Count
			=> _collections.Length;
		#endregion

		#region This
		/// <inheritdoc/>
		public CodecTagsCollection this[Int32 index]
			=> _collections[index];
		#endregion

		#region Enumeration
		public ArrayEnumerator<CodecTagsCollection> GetEnumerator()
			=> new ArrayEnumerator<CodecTagsCollection>(_collections);

		IEnumerator<CodecTagsCollection> IEnumerable<CodecTagsCollection>.GetEnumerator()
			=> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();
		#endregion
	}
}
