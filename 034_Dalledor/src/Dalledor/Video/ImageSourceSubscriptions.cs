using System;
using System.Threading;
using Dalledor.Verify;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video;

/// <summary>
///   Options for subscribing to <see cref="ImageSourceSubscriptions"/> events.
/// </summary>
public class ImageSourceSubscriptionOptions
{
    /// <summary>
    ///   Gets or sets a value indicating whether images published will be read-only.
    /// </summary>
    public bool ReadOnly { get; set; } = true;

    /// <summary>
    ///   Gets or sets the converter of image data format.
    /// </summary>
    public Converter<ImageDataFormat, ImageDataFormat>? FormatConverter { get; set; }
}

/// <summary>
///   Implements a set of subscriptions to images published by an image source.
/// </summary>
public class ImageSourceSubscriptions : IImageSourceImages, IDataStream<IReadOnlyReference<ImageData>>
{
    /// <summary>
    ///   The synchronized collection of current subscriptions.
    /// </summary>
    private ImageSourceSubscription[]? _subscriptions;

    /// <summary>
    ///   The source image stream.
    /// </summary>
    private readonly PublishingContext _context;

    /// <summary>
    ///   Initializes a new instance of the <see cref="ImageSourceSubscriptions"/> class.
    /// </summary>
    public ImageSourceSubscriptions(IImageDataAllocator imageDataAllocator)
    {
        Argument.IsNotNull(imageDataAllocator, "imageDataAllocator");

        _context = new(imageDataAllocator);
    }

    /// <summary>
    ///   Subscribes a callback to image source events.
    /// </summary>
    /// <param name="onPublish">
    ///   The image arrival callback.
    /// </param>
    /// <returns>
    ///   An <see cref="IDisposable"/> object that serves as a subscription.
    /// </returns>
    public IDisposable Subscribe(DataReceivedDelegate<IReadOnlyReference<ImageData>> onPublish)
    {
        return Subscribe(onPublish, null);
    }

    /// <summary>
    ///   Подписывается на события источника видеоизоюражений.
    /// </summary>
    /// <param name="onPublish">
    ///   Делегат метода обратного вызова, который будет вызываться при появлении нового изображения.
    /// </param>
    /// <param name="options">
    ///   Параметры подписки.
    /// </param>
    /// <returns>
    ///   An <see cref="IDisposable"/> object that serves as a subscription.
    /// </returns>
    public IDisposable Subscribe(DataReceivedDelegate<IReadOnlyReference<ImageData>> onPublish, ImageSourceSubscriptionOptions? options)
    {
        Argument.IsNotNull(onPublish, "onPublish");

        // The options are copied, so changing the caller's options object after subscribing has no
        // effect on this subscription.
        var _options = (options is null) ? SubscriptionOptions.Defaults : SubscriptionOptions.MakeSnapshot(options);
        var subscription = new ImageSourceSubscription(this, onPublish, _options);

        // The array is replaced, never changed in place, so Publish can walk a snapshot read
        // without a lock.
        ImmutableArray.Add(ref _subscriptions, subscription);
        // HasSubscribersChanged fires only on going from zero to one subscriber, and from one to
        // zero in Unsubscribe.
        if (_subscriptions?.Length == 1)
        {
            OnHasSubscribersChanged(EventArgs.Empty);
        }

        return subscription;
    }

    /// <summary>
    ///   Unsubscribes a callback from image source events.
    /// </summary>
    /// <param name="subscription">
    ///   The subscription to end.
    /// </param>
    private void Unsubscribe(ImageSourceSubscription subscription)
    {
        ImmutableArray.Remove(ref _subscriptions, subscription);
        // Null and empty both mean no subscribers, depending on how the helper leaves the array
        // after the last removal.
        if (_subscriptions is null or { Length: 0 })
        {
            OnHasSubscribersChanged(EventArgs.Empty);
        }
    }

    /// <summary>
    ///   Raised when <see cref="HasSubscribers"/> changes.
    /// </summary>
    public event EventHandler? HasSubscribersChanged;

    /// <summary>
    ///   Raises the <see cref="HasSubscribersChanged"/> event.
    /// </summary>
    protected virtual void OnHasSubscribersChanged(EventArgs e)
    {
        // The incoming e is ignored; handlers always receive EventArgs.Empty.
        HasSubscribersChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    ///   A value indicating whether the object has at least one subscriber.
    /// </summary>
    public bool HasSubscribers
    {
        get
        {
            ImageSourceSubscription[]? subscriptions = Volatile.Read(ref _subscriptions);
            return subscriptions is { Length: > 0 };
        }
    }

    /// <summary>
    ///   Immediately publishes the specific image to a read-only subscriber.
    /// </summary>
    /// <param name="subscription">
    ///   The subscription to publish to.
    /// </param>
    /// <param name="frameImageDataReference">
    ///   The image to publish.
    /// </param>
    /// <param name="frameMetadataProvider">
    ///   A metadata object associated with the image.
    /// </param>
    /// <remarks>
    ///   This is a read-only publish.
    /// </remarks>
    private bool PublishReadOnly(ImageSourceSubscription subscription, IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
    {
        // Read-only subscribers can share one buffer: the frame itself when no conversion is
        // needed, otherwise a converted copy cached for this publish.
        Converter<ImageDataFormat, ImageDataFormat>? formatConverter = subscription.Options.FormatConverter;
        if (formatConverter is null)
        {
            subscription.Publish(frameImageDataReference, frameMetadataProvider);
            return true;
        }
        else
        {
            ImageDataFormat frameImageDataFormat = frameImageDataReference.Value.Format;
            ImageDataFormat convertedImageDataFormat = formatConverter(frameImageDataFormat);
            // Formats are compared by reference, so the converter must return the same format
            // instance to skip conversion.
            if (ReferenceEquals(frameImageDataFormat, convertedImageDataFormat))
            {
                subscription.Publish(frameImageDataReference, frameMetadataProvider);
                return true;
            }
            else
            {
                // A non-exclusive request may reuse a converted frame already made in this publish
                // for another read-only subscriber with the same format.
                Reference<ImageData>? convertedImageDataReference = _context.TryGetImageDataReference(frameImageDataReference.Value, convertedImageDataFormat, false);
                if (convertedImageDataReference is not null)
                {
                    subscription.Publish(convertedImageDataReference, frameMetadataProvider);
                    return true;
                }
            }
        }

        // False means the allocator could not supply a converted buffer, so this subscriber misses
        // the frame.
        return false;
    }

    /// <summary>
    ///   Immediately publishes a private copy of the specific image to a writable subscriber.
    /// </summary>
    /// <param name="subscription">
    ///   The subscription to publish to.
    /// </param>
    /// <param name="frameImageDataReference">
    ///   The image to publish.
    /// </param>
    /// <param name="frameMetadataProvider">
    ///   A metadata object associated with the image.
    /// </param>
    /// <remarks>
    ///   This is a writable publish.
    /// </remarks>
    private bool PublishWritable(ImageSourceSubscription subscription, IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
    {
        SubscriptionOptions subscriptionOptions = subscription.Options;

        ImageDataFormat frameImageDataFormat = frameImageDataReference.Value.Format;
        // A writable subscriber always gets its own copy, even with no conversion, so its changes
        // cannot reach other subscribers or the source frame.
        ImageDataFormat subscriptionImageDataFormat = (subscriptionOptions.FormatConverter is not null)
            ? subscriptionOptions.FormatConverter(frameImageDataFormat)
            : frameImageDataFormat;

        // Exclusive entries are never handed out again within the same publish.
        Reference<ImageData>? convertedImageDataReference = _context.TryGetImageDataReference(frameImageDataReference.Value, subscriptionImageDataFormat, true);
        if (convertedImageDataReference is null)
        {
            return false;
        }

        subscription.Publish(convertedImageDataReference, frameMetadataProvider);
        return true;
    }

    /// <summary>
    ///   Publishes to a subscriber the specific image.
    /// </summary>
    /// <param name="subscription">
    ///   The subscription to publish to.
    /// </param>
    /// <param name="frameImageDataReference">
    ///   The image to publish.
    /// </param>
    /// <param name="frameMetadataProvider">
    ///   A metadata object associated with the image.
    /// </param>
    private bool Publish(ImageSourceSubscription subscription, IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
    {
        // A subscription disposed after the array snapshot was read is skipped here and not
        // counted.
        if (subscription.IsDisposed)
        {
            return false;
        }
        else if (subscription.Options.ReadOnly)
        {
            return PublishReadOnly(subscription, frameImageDataReference, frameMetadataProvider);
        }
        else
        {
            return PublishWritable(subscription, frameImageDataReference, frameMetadataProvider);
        }
    }

    /// <summary>
    ///   Immediately publishes to all subscribers the specific image.
    /// </summary>
    /// <param name="frameImageDataReference">
    ///   The image to publish.
    /// </param>
    /// <param name="frameMetadataProvider">
    ///   A metadata object associated with the image.
    /// </param>
    public int Publish(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
    {
        Argument.IsNotNull(frameImageDataReference, "frameImageDataReference");
        Argument.IsNotNull(frameMetadataProvider, "frameMetadataProvider");

        // One snapshot is used for the whole publish, so subscribers added or removed during the
        // loop affect only the next frame.
        ImageSourceSubscription[]? subscriptions = Volatile.Read(ref _subscriptions);
        if (subscriptions is null or { Length: 0 })
        {
            return 0;
        }

        // A reference with no value publishes nothing and returns 0, the same as having no
        // subscribers.
        if (frameImageDataReference.HasValue == false)
        {
            return 0;
        }

        var count = 0;
        // Begin throws if another publish is running, so Publish must not overlap or be re-entered
        // from a callback.
        _context.Begin();
        try
        {
            for (var i = 0; i < subscriptions.Length; i++)
            {
                // The return value counts subscribers that got the frame; conversion failures and
                // disposed subscriptions are left out.
                if (Publish(subscriptions[i], frameImageDataReference, frameMetadataProvider))
                {
                    count++;
                }
            }
        }
        finally
        {
            // End releases every buffer allocated for this frame. A subscriber that needs the data
            // after its callback must take its own reference.
            _context.End();
        }

        return count;
    }

    /// <summary>
    ///   Implements a snapshot of <see cref="ImageSourceSubscriptionOptions"/>.
    /// </summary>
    private sealed class SubscriptionOptions
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="SubscriptionOptions"/> class.
        /// </summary>
        private SubscriptionOptions(
            bool readOnly,
            Converter<ImageDataFormat, ImageDataFormat>? formatConverter)
        {
            ReadOnly = readOnly;
            FormatConverter = formatConverter;
        }

        /// <summary>
        ///   Creates a snapshot of <see cref="ImageSourceSubscriptionOptions"/>.
        /// </summary>
        public static SubscriptionOptions MakeSnapshot(ImageSourceSubscriptionOptions options)
        {
            return new SubscriptionOptions(options.ReadOnly, options.FormatConverter);
        }

        /// <summary>
        ///   Gets the default value.
        /// </summary>
        public static SubscriptionOptions Defaults { get; } = new SubscriptionOptions(true, null);

        /// <summary>
        ///   A value indicating whether images published will
        ///   be read-only.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        ///   The converter of image data format.
        /// </summary>
        public Converter<ImageDataFormat, ImageDataFormat>? FormatConverter { get; }
    }

    /// <summary>
    ///   Implements an <see cref="ImageSourceSubscriptions"/> subscription.
    /// </summary>
    private class ImageSourceSubscription : IDisposable
    {
        /// <summary>
        ///   A value indicating whether the object has been disposed.
        /// </summary>
        private int _isDisposed;

        /// <summary>
        ///   Initializes a new instance of the <see cref="ImageSourceSubscription"/> class.
        /// </summary>
        public ImageSourceSubscription(ImageSourceSubscriptions owner, DataReceivedDelegate<IReadOnlyReference<ImageData>> onPublish, SubscriptionOptions options)
        {
            Owner = owner;
            OnPublish = onPublish;
            Options = options;
        }

        /// <summary>
        ///   The owner of the subscription.
        /// </summary>
        private ImageSourceSubscriptions Owner { get; }

        /// <summary>
        ///   The delegate to execute when there is a new frame available.
        /// </summary>
        private DataReceivedDelegate<IReadOnlyReference<ImageData>> OnPublish { get; }

        /// <summary>
        ///   Gets the subscription options.
        /// </summary>
        public SubscriptionOptions Options { get; }

        /// <summary>
        ///   A value indicating whether the object has been disposed.
        /// </summary>
        public bool IsDisposed => (_isDisposed == 1);

        /// <summary>
        ///   Publish the new frame to the subscription.
        /// </summary>
        public void Publish(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
        {
            OnPublish(frameImageDataReference, frameMetadataProvider);
        }

        /// <summary>
        ///   Ends the subscription.
        /// </summary>
        public void Dispose()
        {
            // The exchange makes Dispose idempotent and thread-safe, so Unsubscribe runs at most
            // once.
            if (Interlocked.Exchange(ref _isDisposed, 1) == 0)
            {
                Owner.Unsubscribe(this);
            }
        }
    }

    /// <summary>
    ///   A helper class that allocates and uses image data for passing to multiple subscribers provided that the same
    ///   image data will be used by multiple requests later.
    /// </summary>
    /// <remarks>
    ///   For example - a 640x480 stream is converted to a 320x240 stream. Each subsequent request will allocate
    ///   separate 320x240 image data from <see cref="IImageDataAllocator"/>. This cache deduplicate a frame
    ///   within a given scope.
    /// </remarks>
    private class PublishingContext
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="PublishingContext"/> class.
        /// </summary>
        /// <param name="imageDataAllocator">
        ///   An <see cref="IImageDataAllocator"/> to allocate new <see cref="ImageData"/> frames from.
        /// </param>
        public PublishingContext(IImageDataAllocator imageDataAllocator)
        {
            ImageDataAllocator = imageDataAllocator;
        }

        /// <summary>
        ///   Gets the image data allocator.
        /// </summary>
        private IImageDataAllocator ImageDataAllocator { get; }

        /// <summary>
        ///   The data cache.
        /// </summary>
        private readonly List<CacheEntry> _cache = new();

        /// <summary>
        ///   A value indicating the number of allocated references.
        /// </summary>
        private int _allocatedReferences;

        /// <summary>
        ///   A value indicating whether the object is executing the instance.
        /// </summary>
        private int _isExecuting;

        public void Begin()
        {
            // Reentry guard: a second Begin before End throws instead of sharing the cache.
            if (Interlocked.Exchange(ref _isExecuting, 1) is not 0)
            {
                throw new InvalidOperationException("Already executing");
            }

            // Cache entries are kept between publishes for reuse; only the first
            // _allocatedReferences of them are live in the current publish.
            _allocatedReferences = 0;
        }

        public Reference<ImageData>? TryGetImageDataReference(ImageData imageData, ImageDataFormat format, bool isExclusive)
        {
            if (isExclusive is false)
            {
                // Only live entries are searched, and a match must be non-exclusive and of the
                // same format instance.
                for (var entryIndex = 0; entryIndex < _allocatedReferences; entryIndex++)
                {
                    CacheEntry cacheEntry = _cache[entryIndex];
                    if (cacheEntry.IsExclusive is false && cacheEntry.Reference.HasValue && ReferenceEquals(cacheEntry.Reference.Value.Format, format))
                    {
                        Reference<ImageData>? cachedValue = cacheEntry.Reference;
                        return cachedValue;
                    }
                }
            }

            CacheEntry cachedEntry;
            // A spare entry from an earlier publish is reused before the cache grows; the list
            // only ever grows.
            if (_allocatedReferences < _cache.Count)
            {
                cachedEntry = _cache[_allocatedReferences];
            }
            else
            {
                cachedEntry = new();
                _cache.Add(cachedEntry);
            }

            // The converted buffer has the source width and height; only the format changes.
            if (ImageDataAllocator.TryAllocate(cachedEntry.Reference, format, imageData.Width, imageData.Height))
            {
                // The counter goes up only on a successful allocation, so a failed entry stays
                // spare and End does not release it.
                _allocatedReferences++;

                cachedEntry.IsExclusive = isExclusive;

                ColorSpaceConverter.Convert(imageData, cachedEntry.Reference.Value);

                return cachedEntry.Reference;
            }

            return null;
        }

        public void End()
        {
            for (var i = 0; i < _allocatedReferences; i++)
            {
                // Only the references taken in this publish are released.
                _cache[i].Reference.UnreferenceValue();
            }

            // The flag is cleared after the buffers are released; a call to End without Begin
            // still releases buffers before it throws.
            if (Interlocked.Exchange(ref _isExecuting, 0) is not 1)
            {
                throw new InvalidOperationException("Not executing");
            }
        }

        /// <summary>
        ///   Implements a <see cref="_cache"/> entry.
        /// </summary>
        private class CacheEntry
        {
            /// <summary>
            ///   Gets or sets a value indicating whether only one subscriber can use the <see cref="Reference"/>. If <see langword="true"/>,
            ///   <see cref="Reference"/> value will not be shared between multiple subscriptions.
            /// </summary>
            public bool IsExclusive { get; set; }

            /// <summary>
            ///   Gets an image data reference.
            /// </summary>
            public Reference<ImageData> Reference { get; } = new();
        }
    }
}
