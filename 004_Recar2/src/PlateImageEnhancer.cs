/*
 * Enhances a cropped plate image with the linear contrast transform built from the provider's
 * current parameters, or does a plain colour space conversion when there is no transform. Built
 * transforms sit in a bag of cache entries matched to the parameters object by reference. Each
 * call takes a matching entry out, uses it and puts it back. When the provider hands out a new
 * parameters object, a new entry is built, and any entries for other parameter objects met during
 * the search are left out of the bag.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.IPL;
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2
{
	/// <summary> Реализация <see cref="IPlateImageEnhancer"/>. </summary>
	public class PlateImageEnhancer : IPlateImageEnhancer
	{
		private sealed class CacheEntry
		{
			public CacheEntry(PlateImageEnhancerParameters parameters)
			{
				Argument.IsNotNull(parameters, "parameters");
				this.Parameters = parameters;
				this.Transform = parameters.LinearContrast.GetTransform();
			}

			/// <summary>
			/// Набор параметров обработки, использующийся в этом объекте. Это значение никогда не равно null.
			/// </summary>
			[NotNull]
			public PlateImageEnhancerParameters Parameters
			{
				get;
				private set;
			}

			/// <summary>
			/// Объект, применяющий аффинное отображение цветового пространства. Это значение никогда не равно null.
			/// </summary>
			[NotNull]
			public IColorImageTransform Transform
			{
				get;
				private set;
			}
		}

		[NotNull]
		private IParametersProvider<PlateImageEnhancerParameters> Provider
		{
			get;
			set;
		}

		public PlateImageEnhancer(IParametersProvider<PlateImageEnhancerParameters> parametersProvider)
		{
			Argument.IsNotNull(parametersProvider, "parametersProvider");
			this.Provider = parametersProvider;
			_transformsCache = new ConcurrentBag<CacheEntry>();
		}

		public void ProcessPlateImage(ImageData source, ImageData destination)
		{
			Argument.IsNotNull(source, "source");
			Argument.IsNotNull(destination, "destination");

			// Locking on the provider puts calls on this enhancer in series, so the parameters are
			// read and the cache entry is taken and returned as one step.
			lock (Provider)
			{
				CacheEntry transformEntry = GetCachedTransform(Provider.Parameters);
				try
				{
					// The entry keeps whatever GetTransform returned; a null transform means plain
					// conversion.
					if (transformEntry.Transform == null)
					{
						ColorSpaceConverter.Convert(source, destination);
						return;
					}

					ProcessWithFilter(source, destination, transformEntry);
				}
				finally
				{
					// The entry goes back into the bag even on the early return or an exception,
					// so the next call with the same parameters reuses it.
					_transformsCache.Add(transformEntry);
				}
			}
		}

		private ConcurrentBag<CacheEntry> _transformsCache;

		private CacheEntry GetCachedTransform(PlateImageEnhancerParameters parameters)
		{
			CacheEntry entry;
			while (_transformsCache.TryTake(out entry))
			{
				// Matches by reference, not by content: an equal but distinct parameters object
				// misses and is served by a new entry.
				if (!ReferenceEquals(entry.Parameters, parameters))
				{
					continue;
				}

				return entry;
			}
			return new CacheEntry(parameters);
		}

		private static void ProcessWithFilter(ImageData source, ImageData destination, CacheEntry transformEntry)
		{
			// If source and destination are the same object, the in-place overload is used.
			if (ReferenceEquals(source, destination))
			{
				transformEntry.Transform.Process(source);
			}
			else
			{
				transformEntry.Transform.Process(source, destination);
			}
		}
	}
}
