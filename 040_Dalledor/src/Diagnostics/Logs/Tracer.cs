using System;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Default implementation of <see cref="ITracerFactory"/> interface.
/// </summary>
internal sealed class DefaultTracerFactory : ITracerFactory
{
    /// <summary>
    /// Returns a new tracer on every call. Nothing is cached or shared.
    /// </summary>
    public ITracer Create()
    {
        return new TracerImpl();
    }
}

/// <summary>
/// Interface for classes that write debug information to log.
/// </summary>
/// <remarks>Implementation of this interface should be thread-safe.</remarks>
public interface ITracer
{
    /// <summary>
    /// Writes specified message to log.
    /// </summary>
    void Write(object? message);    

    /// <summary>
    /// Writes message and exception to log.
    /// </summary>
    void Write(object? message, Exception? exc);
    
    /// <summary>
    /// Writes formatted message to log.
    /// </summary>
    [StringFormatMethod("format")]
    void WriteFormat(string format, params object?[] args);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")]
    void WriteFormat(IFormatProvider provider, string format, params object?[] args);

    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")]
    void WriteFormat(Exception exc, string format, params object?[] args);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")]
    void WriteFormat(Exception exc, IFormatProvider provider, string format, params object?[] args);

    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")]
    void WriteFormat<T>(string format, T arg0);

    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")]
    void WriteFormat<T0, T1>(string format, T0 arg0, T1 arg1);

    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")]
    void WriteFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")]
    void WriteFormat<T>(Exception exc, string format, T arg0);

    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")]
    void WriteFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1);
    
    /// <summary>Writes formatted message to log.</summary>
    [StringFormatMethod("format")] 
    void WriteFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")]
    void WriteFormat<T>(IFormatProvider provider, string format, T arg0);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")] 
    void WriteFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1);
    
    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")] 
    void WriteFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")]
    void WriteFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")] 
    void WriteFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1);

    /// <summary>
    /// Writes formatted message to log using specified format provider.
    /// </summary>
    [StringFormatMethod("format")] 
    void WriteFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);
}
