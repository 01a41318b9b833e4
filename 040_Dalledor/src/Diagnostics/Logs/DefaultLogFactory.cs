using System;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Default implementation of <see cref="ILogFactory"/> interface.
/// </summary>
internal sealed class DefaultLogFactory : ILogFactory
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultLogFactory"/> class.
    /// </summary>
    /// <param name="repository">The repository which is used to maintain loggers.</param>
    public DefaultLogFactory(IRepository repository)
    {
        // The repository is checked here, so CreateLog never has to test for null.
        Verify.Argument.IsNotNull(repository, nameof(repository));

        this.Repository = repository;
    }
    
    /// <summary>
    /// Gets the repository.
    /// </summary>
    private IRepository Repository { get; }

    /// <summary>
    /// Creates log by name.
    /// </summary>
    public ILog CreateLog(string name)
    {
        // Every call wraps the logger in a new LogImpl, so FormatProvider changes on one log don't
        // affect another.
        return new LogImpl(this.Repository.GetLogger(name));
    }

    // exactly calls ILogFactory.CreateLog(name) method with type.FullName argument.
    // throws exception if type is null or it's full name is null (invalid type).
    public ILog CreateLog(Type type)
    {
        // A null type, or a type with no FullName such as an open generic parameter, gives a null
        // name here.
        string? name = type?.FullName;
        if (name is null)
            throw new InvalidOperationException("Unable to get type name.");
        
        // The full name includes the namespace, so loggers created by type are named like
        // "Ns.Type".
        return CreateLog(name);
    }

    // exactly calls ILogFactory.CreateLog(Type type) method with typeof(T).
    public ILog CreateLog<T>()
    {    
        // Uses the full name of T.
        return CreateLog(typeof(T));
    }
}
