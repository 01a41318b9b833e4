/*
 * Holds the process-wide Repository, created lazily on first request and disposed once by
 * Shutdown, which also runs on process exit and domain unload. After Shutdown the repository is
 * never recreated: GetRepository returns null and SetDefaultLoggerFactory does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Provides logging and manages default levels and appenders.
    /// </summary>
    internal static class LoggerManager
    {
        static LoggerManager()
        {
            RegisterAppDomainEvents();
        }


        public static void Shutdown()
        {
            // Later calls return here without taking the lock.
            if (_wasShutdown)
            {
                return;
            }

            lock (_syncRepository)
            {
                if (_repository is not null)
                {
                    _repository.Dispose();
                    _repository = null;
                }
                _wasShutdown = true;
            }
        }


        #region Repository

        public static IRepository GetRepository()
        {
            return GetRepositoryCore();
        }

        private static Repository GetRepositoryCore()
        {
            // The outer check avoids the lock once a repository exists; the inner check stops two
            // racing callers from each creating one.
            if (_repository is null)
            {
                lock (_syncRepository)
                {
                    if (_wasShutdown)
                    {
                        // Once shut down, this returns null instead of building a new repository.
                        return null;
                    }
                    if (_repository is null)
                    {
                        _repository = new Repository();
                    }
                }
            }
            return _repository;
        }

        private static Repository _repository;
        private static readonly object _syncRepository = new();
        private static bool _wasShutdown;

        #endregion

        private static void RegisterAppDomainEvents()
        {
            AppDomain.CurrentDomain.ProcessExit += (_, _) => Shutdown();
            AppDomain.CurrentDomain.DomainUnload += (_, _) => Shutdown();
        }

        public static void SetDefaultLoggerFactory(ILoggerFactory loggerFactory)
        {
            Verify.Argument.IsNotNull(loggerFactory, nameof(loggerFactory));

            GetRepositoryCore()?.SetDefaultLoggerFactory(loggerFactory);
        }
    }
}
