namespace Dalledor.Storage
{
	/// <summary>
	/// Provides information about the <see cref="IObjectStorageWriter"/> event.
	/// </summary>
	/// <see cref="EventArgs"/>
	public class ObjectStorageWriterEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectStorageWriterEventArgs"/> class.
		/// </summary>
		/// <param name="writer">The instance of <see cref="IObjectStorageWriter"/>.</param>
		public ObjectStorageWriterEventArgs(IObjectStorageWriter writer)
		{
			// The writer is stored as given, with no null check.
			Writer = writer;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets an instance of <see cref="IObjectStorageWriter"/>.
		/// </summary>
		public IObjectStorageWriter Writer { get; }

		#endregion
	}
}
