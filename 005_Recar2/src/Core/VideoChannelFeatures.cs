/*
 * Holds a channel's feature objects and hands work to them according to the interfaces they
 * implement. Add and Remove keep one ordered list and, after each change, rebuild three arrays
 * filtered by the pre-process, post-process and configuration interfaces. The frame methods walk
 * the pre- or post-process array, while SaveConfiguration and LoadConfiguration walk the
 * configuration array under a "Features" child node. A feature that implements several interfaces
 * sits in several arrays. Every public operation except Dispose first calls State.IsNotDisposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет контейнер функций, предназначенных для видеоканала.
    /// </summary>
    public sealed class VideoChannelFeatures : IDisposable
    {

        #region

        /// <summary>
        /// All features in insertion order; the three typed arrays are rebuilt from this list
        /// alone, and it is the only collection walked by Get and Dispose.
        /// </summary>
        private readonly List<IVideoChannelFeature> _features = new List<IVideoChannelFeature>();

        /// <summary>
        /// Replaced by a new array rather than edited in place, so a frame loop already iterating
        /// the old array is not disturbed when Add or Remove reassigns the field during it.
        /// </summary>
        private IVideoChannelPreProcessFeature[] _preprocessFeatures;

        private IVideoChannelPostProcessFeature[] _postprocessFeatures;

        private IVideoChannelConfigurationFeature[] _configurationFeatures;

        #endregion

        #region Operations

        /// <summary>
        /// Возвращает указанную функцию, либо возвращает значение по умолчанию, если функция не была найдена.
        /// </summary>
        [CanBeNull]
        public T Get<T>() where T : IVideoChannelFeature
        {
            State.IsNotDisposed(this, IsDisposed);

            // Returns the earliest added match; for a reference type T with no match this is null.
            return _features.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Добавляет указанную функцию.
        /// </summary>
        public void Add([NotNull] IVideoChannelFeature feature)
        {
            State.IsNotDisposed(this, IsDisposed);
            Argument.IsNotNull(feature, nameof(feature));

            // There is no duplicate check: a feature added twice appears twice in each matching
            // array and is called twice per frame.
            _features.Add(feature);
            _preprocessFeatures = _features.OfType<IVideoChannelPreProcessFeature>().ToArray();
            _postprocessFeatures = _features.OfType<IVideoChannelPostProcessFeature>().ToArray();
            _configurationFeatures = _features.OfType<IVideoChannelConfigurationFeature>().ToArray();
        }

        /// <summary>
        /// Удаляет указанную функцию.
        /// </summary>
        public void Remove([NotNull] IVideoChannelFeature feature)
        {
            State.IsNotDisposed(this, IsDisposed);
            Argument.IsNotNull(feature, nameof(feature));

            // List.Remove takes out only the first occurrence and returns false if the feature is
            // absent, in which case the arrays are left as they are.
            if (_features.Remove(feature))
            {
                _preprocessFeatures = _features.OfType<IVideoChannelPreProcessFeature>().ToArray();
                _postprocessFeatures = _features.OfType<IVideoChannelPostProcessFeature>().ToArray();
                _configurationFeatures = _features.OfType<IVideoChannelConfigurationFeature>().ToArray();
            }
        }

        /// <summary>
        /// Обрабатывает указанный видеокадр в функциях до трансформации.
        /// </summary>
        public void PreProcessVideoFrame(IReadOnlyReference<ImageData> frameImageDataReference, 
            IMetadataProvider frameMetadataProvider)
        {
            State.IsNotDisposed(this, IsDisposed);

            foreach (var processFeature in _preprocessFeatures)
            {
                processFeature.OnFrameReceived(frameImageDataReference, frameMetadataProvider);
            }
        }

        /// <summary>
        /// Обрабатывает указанный видеокадр в функциях после трансформации.
        /// </summary>
        public void PostProcessVideoFrame(IReadOnlyReference<ImageData> frameImageDataReference, 
            IMetadataProvider frameMetadataProvider)
        {
            State.IsNotDisposed(this, IsDisposed);

            foreach (var processFeature in _postprocessFeatures)
            {
                processFeature.OnFrameReceived(frameImageDataReference, frameMetadataProvider);
            }
        }

        /// <summary>
        /// Записывает данные состояния объекта с использованием указанного носителя.
        /// </summary>
        public void SaveConfiguration([NotNull] IObjectStorageWriter writer)
        {
            State.IsNotDisposed(this, IsDisposed);
            Argument.IsNotNull(writer, nameof(writer));

            // With no configuration features nothing is written, not even an empty "Features"
            // node.
            if (_configurationFeatures.Length == 0) return;

            var itemsWriter = writer.BeginChildObject("Features");

            foreach (var feature in _configurationFeatures)
            {
                // Each feature gets its own child node keyed by its Name, which LoadConfiguration
                // looks up by the same key.
                var itemWriter = itemsWriter.BeginChildObject(feature.Name);
                feature.Save(itemWriter);
                itemsWriter.EndChildObject(itemWriter);
            }

            writer.EndChildObject(itemsWriter);
        }

        /// <summary>
        /// Загружает данные состояния объекта из указанного считывателя.
        /// </summary>
        public void LoadConfiguration([NotNull] IObjectStorageReader reader)
        {
            State.IsNotDisposed(this, IsDisposed);
            Argument.IsNotNull(reader, nameof(reader));

            if (_configurationFeatures.Length == 0) return;

            // Example: with features A and B and a stored "Features" node holding only A, A loads
            // from its node and B falls back to SetDefaults; with no "Features" node at all, both
            // get SetDefaults.
            var itemsReader = reader.TryGetChildStorage("Features");
            if (itemsReader != null)
            {
                foreach (var feature in _configurationFeatures)
                {
                    var itemReader = itemsReader.TryGetChildStorage(feature.Name);
                    if (itemReader != null)
                    {
                        feature.Load(itemReader);
                    }
                    else
                    {
                        feature.SetDefaults();
                    }
                }
            }
            else
            {
                foreach (var feature in _configurationFeatures)
                {
                    feature.SetDefaults();
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Получает признак уничтожения данного объекта.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Освобождает все выделенные для данного объекта ресурсы.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Disposes only features that implement IDisposable, in insertion order; the list
                // itself is not cleared.
                foreach (var feature in _features)
                {
                    (feature as IDisposable)?.Dispose();
                }

                IsDisposed = true;
            }
        }

        #endregion
    }
}
