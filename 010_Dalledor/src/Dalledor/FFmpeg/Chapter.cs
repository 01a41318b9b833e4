using FFmpeg;
using Dalledor.FFmpeg.Common;
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents chapter in file.
	/// </summary>
	public partial class Chapter : DisposableBase
	{
		#region Private fields
		private readonly unsafe AVChapter* _chapter;
		private readonly Boolean _ownsPointer;
		private Boolean _isReadOnly;
		private readonly ChapterMetadataPointer _metadataPointer;
		#endregion

		#region Constructors
		/// <summary>
		/// The metadata dictionary shares the chapter's ownership flag, so both release native
		/// memory only when this instance owns the chapter.
		/// </summary>
		internal unsafe Chapter(AVChapter* chapter, Boolean ownsPointer)
		{
			_chapter = chapter;
			_ownsPointer = ownsPointer;
			_metadataPointer = new ChapterMetadataPointer(chapter);
			Metadata = new NativeDictionary(_metadataPointer, ownsPointer);

			if (ownsPointer is false)
				GC.SuppressFinalize(this);
		}
		#endregion

		#region Pointers
		internal unsafe AVChapter* Pointer
			=> _chapter;
		#endregion
		#region SafeGetReadOnlyPointer
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private protected unsafe AVChapter* SafeGetReadOnlyPointer()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			return _chapter;
		}
		#endregion

		#region SafeGetWritablePointer
		/// <summary>
		/// Setters go through this check, so writes fail on disposed or read-only instances while
		/// reads still work.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private protected unsafe AVChapter* SafeGetWritablePointer()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");

			return _chapter;
		}
		#endregion

		#region Id
		/// <summary>
		/// Gets chapter identifier.
		/// </summary>
		public unsafe long Id => SafeGetReadOnlyPointer()->id;
		#endregion

		#region Start
		/// <summary>
		/// Gets chapter start timestamp.
		/// </summary>
		public unsafe TimeSpan Start
		{
			get
			{
				AVChapter* pointer = SafeGetReadOnlyPointer();
				// Converts using the chapter's own time base. For example, start 90000 in 1/90000
				// becomes one second.
				return Utility.TimeToTimeSpan(pointer->start, pointer->time_base);
			}
		}
		#endregion
		#region End

		/// <summary>
		/// Gets chapter end timestamp.
		/// </summary>
		public unsafe TimeSpan End
		{
			get
			{
				AVChapter* pointer = SafeGetReadOnlyPointer();
				return Utility.TimeToTimeSpan(pointer->end, pointer->time_base);
			}
		}
		#endregion
		#region StartRaw

		/// <summary>
		/// Gets or sets raw chapter start timestamp.
		/// </summary>
		public unsafe long StartRaw
		{
			get => SafeGetReadOnlyPointer()->start;
			// Raw values are in units of TimeBase; changing TimeBase without changing the raw
			// values moves Start and End.
			set => SafeGetWritablePointer()->start = value;
		}
		#endregion
		#region EndRaw

		/// <summary>
		/// Gets or sets raw chapter end timestamp.
		/// </summary>
		public unsafe long EndRaw
		{
			get => SafeGetReadOnlyPointer()->end;
			set => SafeGetWritablePointer()->end = value;
		}
		#endregion

		#region TimeBase
		/// <summary>
		/// Gets or sets time base, in which the timestamps are represented.
		/// </summary>
		public unsafe Rational TimeBase
		{
			get => new Rational(SafeGetReadOnlyPointer()->time_base);
			set => SafeGetWritablePointer()->time_base = value.ToNative();
		}
		#endregion

		#region IsReadOnly
		/// <summary>
		/// Gets whether instance is read-only.
		/// </summary>
		public Boolean IsReadOnly
		{
			get => _isReadOnly;
			internal set
			{
				_isReadOnly = value;
				// The read-only flag is copied to the metadata pointer so the dictionary rejects
				// writes together with the chapter.
				_metadataPointer.IsReadOnly = value;
			}
		}
		#endregion
		#region Metadata

		/// <summary>
		/// Gets metadata of object.
		/// </summary>
		public NativeDictionary Metadata { get; }
		#endregion
	}
}
