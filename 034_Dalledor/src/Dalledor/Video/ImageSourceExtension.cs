/*
 * Base for extensions that each contribute one service of type TService to an image source. Enable
 * asks the derived class to create the service, publishes it under TService and returns a token.
 * Disposing the token unpublishes the service and then disposes it if it is disposable. A null
 * service means the extension does not apply, and nothing is published.
 */
using System;


namespace Dalledor.Video
{
    public abstract class ImageSourceExtension<TImageSource, TService> : IImageSourceExtension<TImageSource>
        where TImageSource : class, IImageSource
        where TService : class
    {
        public IDisposable Enable(TImageSource imageSource, IImageSourceServicesPublisher publisher)
        {
            Verify.Argument.IsNotNull(imageSource, nameof(imageSource));
            Verify.Argument.IsNotNull(publisher, nameof(publisher));

            TService service = CreateService(imageSource);
            if (service == null)
            {
                // A null token signals "not enabled"; EnableExtensions skips such results when
                // combining tokens.
                return null;
            }

            publisher.PublishService(service);

            return new Token(this, imageSource, publisher, service);
        }

        /// <summary>
        /// Publishing null for TService clears the entry's service and notifies observers with
        /// null; overrides can add their own cleanup.
        /// </summary>
        protected virtual void Disable(TImageSource imageSource, IImageSourceServicesPublisher publisher)
        {
            publisher.PublishService<TService>(null);
        }

        protected abstract TService CreateService(TImageSource imageSource);

        private sealed class Token : IDisposable
        {
            public Token(ImageSourceExtension<TImageSource, TService> extension, TImageSource imageSource, IImageSourceServicesPublisher publisher, TService service)
            {
                Extension = extension;
                ImageSource = imageSource;
                Publisher = publisher;
                Service = service;
            }


            private ImageSourceExtension<TImageSource, TService> Extension
            {
                get;
            }

            private TImageSource ImageSource
            {
                get;
            }

            private IImageSourceServicesPublisher Publisher
            {
                get;
            }

            private TService Service
            {
                get;
            }


            public bool IsDisposed
            {
                get;
                private set;
            }

            /// <summary>
            /// Unpublishing happens before the service is disposed, so observers receive null
            /// before the object becomes unusable; the flag makes repeated calls do nothing.
            /// </summary>
            public void Dispose()
            {
                if (!IsDisposed)
                {
                    Extension.Disable(ImageSource, Publisher);
                    (Service as IDisposable)?.Dispose();
                    IsDisposed = true;
                }
            }
        }
    }
}
