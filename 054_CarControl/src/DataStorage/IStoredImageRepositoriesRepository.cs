/*
 * Lists the available image repositories and finds one by name or by Type.
 */
using System;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IStoredImageRepositoriesRepository
{
IReadOnlyList<IStoredImagesRepository> AvailableRepositories{ get; }

IStoredImagesRepository FindByName(string name);

IStoredImagesRepository FindByType(Type type);
}
}
