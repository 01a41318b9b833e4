/*
 * Queries images by filter and order, and adds, removes or fetches images for a given owner. Each
 * repository reports its owner name and owner Type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IStoredImagesRepository : IRepository<IStoredImage, StoredImageFilter, Order<StoredImageEntryField>>
{
string OwnerName { get; }

System.Type OwnerType { get; }

IStoredImage Add(IStoredImageOwner owner, StoredImageData imageData);
bool Remove(IStoredImageOwner owner, long imageId);
IReadOnlyList<IStoredImage> Fetch(IStoredImageOwner owner);
Task<IReadOnlyList<IStoredImage>> FetchAsync(IStoredImageOwner owner);
}
}
