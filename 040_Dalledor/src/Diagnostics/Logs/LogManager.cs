using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Diagnostics.Logs
{
    public static class LogManager
    {
        #region Log

        /// <summary>
        /// Creates new instance of <see cref="ILog"/> with the given name. 
        /// </summary>
        /// <param name="name"></param>
        public static ILog GetLog(string name)
        {
            return _logFactory.CreateLog(name);
        }

        /// <summary>
        /// Creates new instance of <see cref="ILog"/> with name equals to the full name of the given type.
        /// </summary>
        /// <param name="type"></param>
        public static ILog GetLog(Type type)
        {
            return _logFactory.CreateLog(type);
        }

        /// <summary>
        /// Creates new instance of <see cref="ILog"/> with name equals to the full name of the generic type parameter.
        /// </summary>
        public static ILog GetLog<T>()
        {
            return _logFactory.CreateLog<T>();
        }

        /// <summary>
        /// Creates new instance of <see cref="ILog"/> with name equals to the calling method declaring class name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLog()
        {
            // Frame 1 is the caller; NoInlining keeps this method as its own frame, so the caller
            // is found.
            var declaringType = new System.Diagnostics.StackFrame(1).GetMethod()?.DeclaringType;
            return GetLog(declaringType ?? throw new InvalidOperationException("Unable to detect current class."));
        }

        #endregion

        public static IRepository GetRepository() => LoggerManager.GetRepository();

        public static void SetDefaultLogFactory(ILogFactory logFactory)
        {
            Verify.Argument.IsNotNull(logFactory, nameof(logFactory));
            // Affects only logs created afterwards; existing logs keep their factory.
            _logFactory = logFactory;
        }

        public static void SetDefaultLoggerFactory(ILoggerFactory loggerFactory) => LoggerManager.SetDefaultLoggerFactory(loggerFactory);

        internal static ITracer CreateTracer() => _tracerFactory.Create();

        public static void SetDefaultTracerFactory(ITracerFactory tracerFactory)
        {
            Verify.Argument.IsNotNull(tracerFactory, nameof(tracerFactory));
            _tracerFactory = tracerFactory;
        }

        public static void Shutdown() => LoggerManager.Shutdown();

        /// <summary>
        /// Creates the repository when LogManager is first used.
        /// </summary>
        private static ILogFactory _logFactory = new DefaultLogFactory(LoggerManager.GetRepository());
        private static ITracerFactory _tracerFactory = new DefaultTracerFactory();
    }
}
