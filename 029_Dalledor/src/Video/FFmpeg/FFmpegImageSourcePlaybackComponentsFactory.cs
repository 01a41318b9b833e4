/*
 * Builds the playback components for an image source. The constructor wires one video component
 * factory from a decoder codec context factory, the given renderer factory and a packet info
 * provider. CreateComponents then asks each registered factory in turn and keeps the results that
 * are not null. Three nested adapters subscribe to the services object and forward calls to the
 * decoder picker, packet info provider or clock sync factory they last observed, using a default
 * when null is observed. Add and Remove update the factory array through the ref-based
 * ImmutableArray helpers.
 */
using System;
using System.Collections.Generic;
using Dalledor.FFmpeg;
using Dalledor.Framework;

namespace Dalledor.Video.FFmpeg;

internal sealed class FFmpegImageSourcePlaybackComponentsFactory
    : PlaybackComponentsFactoryBase, IPlaybackComponentsConfiguration
{
    /// <summary>
    /// Starts with one video component factory. Add and Remove change it by ref through the
    /// ImmutableArray helpers.
    /// </summary>
    private IPlaybackComponentFactory[] _factories;

    public FFmpegImageSourcePlaybackComponentsFactory(IImageSourceServices services,
        IFactory<IVideoRenderer> videoRendererFactory, IDecoderCodecContextFactory? decoderCodecContextFactory = null)
        : base(new DelegatedClockSyncFactory(services))
    {
        Verify.Argument.IsNotNull(videoRendererFactory, nameof(videoRendererFactory));
        Verify.Argument.IsNotNull(services, nameof(services));

        // When no decoder codec context factory is given, one is built over a picker that follows
        // the services' current decoder picker.
        if (decoderCodecContextFactory == null)
        {
            decoderCodecContextFactory = new DecoderCodecContextFactory(new DelegatedCodecPicker(services));
        }

        var packetInfoProvider = new DelegatedPacketInfoProvider(services);

        _factories = new IPlaybackComponentFactory[]
        {
            new VideoPlaybackComponentFactory(decoderCodecContextFactory, videoRendererFactory, packetInfoProvider),
        };
    }

    public void Add(IPlaybackComponentFactory factory)
    {
        Verify.Argument.IsNotNull(factory, nameof(factory));
        Dalledor.Framework.ImmutableArray.Add(ref _factories, factory);
    }

    public void Remove(IPlaybackComponentFactory factory)
    {
        Verify.Argument.IsNotNull(factory, nameof(factory));
        Dalledor.Framework.ImmutableArray.Remove(ref _factories, factory);
    }

    protected override void CreateComponents(IReadOnlyList<InputContext> inputContexts, PlaybackContext playbackContext,
        List<IPlaybackComponent> components)
    {
        Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
        Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
        Verify.Argument.IsNotNull(components, nameof(components));

        // Read once into a local, so the length check and the loop see the same array even if Add
        // or Remove swaps the field meanwhile.
        var factories = _factories;
        if (factories == null || factories.Length == 0)
        {
            return;
        }

        foreach (var factory in factories)
        {
            // A null result from TryCreate is passed to AddIfNotNull and skipped, so only created
            // components reach the list.
            AddIfNotNull(components, factory.TryCreate(inputContexts, playbackContext));
        }
    }

    /// <summary>
    /// Each Observe call replaces the picker that GetDecoderPicker returns, and observing null
    /// reverts it to DecoderPicker.Default.
    /// </summary>
    private sealed class DelegatedCodecPicker : RedirectingDecoderPicker, IServiceObserver<IDecoderPicker>
    {
        private IDecoderPicker _decoderPicker = DecoderPicker.Default;

        public DelegatedCodecPicker(IImageSourceServices services)
        {
            // Subscribes in the constructor so later Observe calls can update the picker; until
            // one arrives the default is used.
            services.Subscribe(this);
        }

        public void Observe(IDecoderPicker service)
        {
            _decoderPicker = service ?? DecoderPicker.Default;
        }

        protected override IDecoderPicker GetDecoderPicker()
        {
            return _decoderPicker;
        }
    }

    /// <summary>
    /// Forwards ExtractInfo to the last observed packet info provider, or to
    /// PacketInfoProvider.Default when none, or null, was observed.
    /// </summary>
    private sealed class DelegatedPacketInfoProvider : IPacketInfoProvider, IServiceObserver<IPacketInfoProvider>
    {
        private IPacketInfoProvider _decoderPicker = PacketInfoProvider.Default;

        public DelegatedPacketInfoProvider(IImageSourceServices services)
        {
            services.Subscribe(this);
        }

        public void Observe(IPacketInfoProvider service)
        {
            _decoderPicker = service ?? PacketInfoProvider.Default;
        }

        public void ExtractInfo(Packet packet, PacketInfoContainer packetInfoContainer)
        {
            _decoderPicker.ExtractInfo(packet, packetInfoContainer);
        }
    }

    /// <summary>
    /// Handed to the base constructor. It forwards CreateClockSyncIfRequired to the last observed
    /// clock sync factory, or to the default one after null.
    /// </summary>
    private sealed class DelegatedClockSyncFactory : IClockSyncFactory, IServiceObserver<IClockSyncFactory>
    {
        private IClockSyncFactory _clockSyncFactory = Dalledor.FFmpeg.ClockSyncFactory.Default;

        public DelegatedClockSyncFactory(IImageSourceServices services)
        {
            services.Subscribe(this);
        }

        public void Observe(IClockSyncFactory service)
        {
            _clockSyncFactory = service ?? Dalledor.FFmpeg.ClockSyncFactory.Default;
        }

        public IDisposable? CreateClockSyncIfRequired(IReadOnlyList<IPlaybackComponent> playbackComponents)
        {
            return _clockSyncFactory.CreateClockSyncIfRequired(playbackComponents);
        }
    }
}
