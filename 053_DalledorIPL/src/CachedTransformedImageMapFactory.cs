using System;
using System.Diagnostics.CodeAnalysis;
using Dalledor.Primitives;

namespace Dalledor.IPL;

public class CachedTransformedImageMapFactory : ITransformedImageMapFactory
{
    public TransformedImageMap Create(Size sourceImageSize, TransformedImageBounds bounds,
        ITransformedImageMapInitializer? initializer = null)
    {
        var size = bounds.Width * bounds.Height;


        if(_cachedMap != null && _cachedMap.Size >= size && _cachedMap.TryGetMap(out var instance))
        {
            instance.Reset(sourceImageSize, bounds, initializer);
            return instance;
        }


        instance = new TransformedImageMap(sourceImageSize, bounds, initializer);
        _cachedMap = new CachedTransformedImageMap(size, instance);
        return instance;
    }


    private sealed class CachedTransformedImageMap
    {
        private readonly WeakReference<TransformedImageMap> _mapReference;


        public CachedTransformedImageMap(Int32 size, TransformedImageMap map)
        {
            _mapReference = new WeakReference<TransformedImageMap>(map);
            Size = size;
        }


        public Int32 Size { get; }


        public Boolean TryGetMap(
#if NET6_0_OR_GREATER
            [NotNullWhen(true)]
#endif
            out TransformedImageMap? map)
        {
            return _mapReference.TryGetTarget(out map);
        }
    }


    [ThreadStatic] [CanBeNull]
    private static CachedTransformedImageMap? _cachedMap;
}
