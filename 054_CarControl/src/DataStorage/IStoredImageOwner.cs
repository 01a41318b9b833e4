namespace CarControl.DataStorage
{
	/// <summary>
	/// A record that images are stored for (a vehicle data record, a driver); its Id keys the
	/// images in the stored images repository.
	/// </summary>
	public interface IStoredImageOwner : IIdentifiable<long>
	{
	}
}
