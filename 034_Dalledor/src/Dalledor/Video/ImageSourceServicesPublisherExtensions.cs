using Dalledor.AppServices;
using Dalledor.Video.Services;
using System;


namespace Dalledor.Video
{
    /// <summary>
    /// Helpers for service publishers. One registers a parameters source together with a
    /// serializable configuration wrapper. The other enables a list of extensions and folds their
    /// tokens into a single disposable, whose disposal disables every extension that was enabled.
    /// </summary>
    public static class ImageSourceServicesPublisherExtensions
    {
        public static void HasSerializableConfiguration<T>(this IImageSourceServicesPublisher publisher, ConfigurationName configurationName, IParametersSource<T> parametersSource,
            IParametersSerializer<T> parametersSerializer) where T : class
        {
            Verify.Argument.IsNotNull(publisher, nameof(publisher));
            Verify.Argument.IsNotNull(configurationName, nameof(configurationName));
            Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
            Verify.Argument.IsNotNull(parametersSerializer, nameof(parametersSerializer));

            // The parameters source is published under IParametersSource<T>, and a wrapper over it
            // under ISerializableConfiguration; calling again replaces both.
            publisher.PublishService(parametersSource);
            publisher.PublishService<ISerializableConfiguration>(new ImageSourceConfiguration<T>(configurationName, parametersSource, parametersSerializer));
        }

        /// <summary>
        /// Null entries are skipped, and extensions that return a null token count as not enabled.
        /// The result is never null: a shared no-op token stands in when nothing is enabled.
        /// </summary>
        public static IDisposable EnableExtensions<T>(this IImageSourceServicesPublisher publisher, T imageSource, params IImageSourceExtension<T>[] extensions) where T : class, IImageSource
        {
            Verify.Argument.IsNotNull(publisher, nameof(publisher));
            Verify.Argument.IsNotNull(imageSource, nameof(imageSource));

            if (extensions == null || extensions.Length == 0)
            {
                return NoExtensionsToken.Instance;
            }

            if (extensions.Length == 1)
            {
                IDisposable token = extensions[0]?.Enable(imageSource, publisher);
                return token ?? NoExtensionsToken.Instance;
            }

            else
            {
                IDisposable[] tokens = new IDisposable[extensions.Length];
                int tokensCount = 0;
                try
                {
                    for (int i = 0; i < extensions.Length; i++)
                    {
                        tokens[i] = extensions[i]?.Enable(imageSource, publisher);
                        if (tokens[i] != null)
                        {
                            tokensCount++;
                        }
                    }

                    // With exactly one enabled extension its own token is returned unwrapped. For
                    // three extensions where the first and third return null, the result is the
                    // second's token.
                    if (tokensCount == 1)
                    {
                        foreach (IDisposable token in tokens)
                        {
                            if (token != null)
                            {
                                return token;
                            }
                        }
                    }

                    return tokensCount > 0 ? new ExtensionsToken(tokens) : NoExtensionsToken.Instance;
                }
                catch
                {
                    // If any Enable throws, every token already obtained is disposed to withdraw
                    // the published services, and then the exception is rethrown.
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        tokens[i]?.Dispose();
                    }
                    throw;
                }
            }
        }


        /// <summary>
        /// Stateless singleton whose Dispose does nothing, so one instance can be returned to every
        /// caller.
        /// </summary>
        private sealed class NoExtensionsToken : IDisposable
        {
            private NoExtensionsToken()
            {
            }


            public static IDisposable Instance { get; } = new NoExtensionsToken();


            void IDisposable.Dispose()
            {
            }
        }

        /// <summary>
        /// Holds the whole array including null slots and disposes the non-null tokens in index
        /// order, once.
        /// </summary>
        private sealed class ExtensionsToken : IDisposable
        {
            public ExtensionsToken(IDisposable[] tokens)
            {
                _tokens = tokens;
            }


            private readonly IDisposable[] _tokens;


            public bool IsDisposed
            {
                get;
                private set;
            }


            public void Dispose()
            {
                if (!IsDisposed)
                {
                    for (int i = 0; i < _tokens.Length; i++)
                    {
                        _tokens[i]?.Dispose();
                    }
                    IsDisposed = true;
                }
            }
        }
    }
}
