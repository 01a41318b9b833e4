using System;
using System.Collections.Generic;
using System.IO;
using Dalledor.Storage;

namespace Dalledor.AppServices
{
    /// <summary>The files that make up an application's configuration.</summary>
    public interface IApplicationConfiguration
    {
        IReadOnlyList<IApplicationConfigurationFile> Files { get; }
    }

    /// <summary>One configuration file of an application profile directory.</summary>
    public interface IApplicationConfigurationFile
    {
        string Id { get; }

        IApplicationProfileDirectory Directory { get; }

        string FileName { get; }

        string FullName { get; }

        ConfigurationFileLoadResult Load();

        ConfigurationFileSaveResult Save();
    }

    /// <summary>The outcome of loading one configuration file.</summary>
    public enum ConfigurationFileLoadResult
    {
        /// <summary>The file can't be loaded now (or was not processed).</summary>
        NotAvailable,
        /// <summary>The file was read.</summary>
        Loaded,
        /// <summary>The file was missing or bad, so the defaults were loaded.</summary>
        LoadedDefaults,
    }

    /// <summary>The outcome of saving one configuration file.</summary>
    public enum ConfigurationFileSaveResult
    {
        /// <summary>The file can't be saved now (or was not processed).</summary>
        NotAvailable,
        /// <summary>The file was written.</summary>
        Saved,
        /// <summary>Writing the file failed.</summary>
        Failed,
    }

    /// <summary>A configuration section that loads and saves itself through an object storage.</summary>
    public interface ISerializableConfiguration
    {
        ConfigurationName Name { get; }

        void Load(IObjectStorageReader reader);

        void Save(IObjectStorageWriter writer);

        void SetDefaults();
    }

    /// <summary>How a configuration name matches a path of name parts.</summary>
    public enum ConfigurationNameMatch
    {
        Failed,
        Partial,
        Full,
    }

    /// <summary>Reads parameters of <typeparamref name="T"/> and tells when they change.</summary>
    public interface IParametersProvider<out T>
    {
        T Parameters { get; }

        T Defaults { get; }

        event EventHandler ParametersChanged;
    }

    /// <summary>Holds parameters of <typeparamref name="T"/> that can be replaced.</summary>
    public interface IParametersSource<T> : IParametersProvider<T>
    {
        new T Parameters { get; set; }
    }

    /// <summary>Loads and saves parameters of <typeparamref name="T"/> through an object storage.</summary>
    public interface IParametersSerializer<T>
    {
        T Load(IObjectStorageReader reader);

        void Save(T parameters, IObjectStorageWriter writer);
    }

    /// <summary>What an application profile root is for.</summary>
    public enum ApplicationProfileRootUsage
    {
        LocalUser,
        /// <summary>The older name of <see cref="LocalUser"/>.</summary>
        User = LocalUser,
        RoamingUser,
        LocalMachine,
    }

    /// <summary>What a directory of an application profile holds.</summary>
    public enum ApplicationProfileDirectoryUsage
    {
        Root,
        Configuration,
        Logs,
    }

    /// <summary>The outcome of <see cref="IApplicationProfileDirectory.EnsureExists"/>.</summary>
    public enum EnsureExistsResult
    {
        Existed,
        Created,
    }

    /// <summary>The profile roots (local user, roaming user, local machine) of an application.</summary>
    public interface IApplicationProfileService
    {
        string CompanyName { get; }

        string ApplicationName { get; }

        IApplicationProfileRoot LocalUser { get; }

        IApplicationProfileRoot RoamingUser { get; }

        IApplicationProfileRoot LocalMachine { get; }

        IEnumerable<IApplicationProfileRoot> Roots { get; }

        IApplicationProfileRoot GetRoot(ApplicationProfileRootUsage usage);
    }

    /// <summary>One profile root folder with its registered directories.</summary>
    public interface IApplicationProfileRoot
    {
        string FullPath { get; }

        ApplicationProfileRootUsage Usage { get; }

        IApplicationProfileDirectory RootDirectory { get; }

        IEnumerable<IApplicationProfileDirectory> Directories { get; }

        IApplicationProfileDirectory RegisterDirectory(string relativePath, ApplicationProfileDirectoryUsage usage);
    }

    /// <summary>A directory of a profile root.</summary>
    public interface IApplicationProfileDirectory
    {
        IApplicationProfileRoot Root { get; }

        string FullPath { get; }

        string RelativePath { get; }

        ApplicationProfileDirectoryUsage Usage { get; }

        bool Exists { get; }

        string GetFilePath(string fileName);

        EnsureExistsResult EnsureExists();
    }

    /// <summary>Writes one part of a crash report.</summary>
    public interface ICrashReportComposer
    {
        void Compose(Exception exception, TextWriter textWriter);
    }

    /// <summary>Writes crash reports to files.</summary>
    public interface ICrashReportWriter
    {
        string CreateCrashReportFile(Exception exception);
    }

    /// <summary>Catches the exceptions nothing else handled.</summary>
    public interface IExceptionCatcher
    {
        event EventHandler<ExceptionEventArgs> ExceptionCaught;
    }

    /// <summary>Builds a tech support report.</summary>
    public interface ITechSupportReportBuilder
    {
        void WriteTo(Stream stream);
    }

    /// <summary>One part of a tech support report.</summary>
    public interface ITechSupportReportPart
    {
        void Write(ITechSupportReportFormatter formatter);
    }

    /// <summary>Lays out the entries of a tech support report.</summary>
    public interface ITechSupportReportFormatter : IDisposable
    {
        Stream CreateEntry(string entryName);
    }

    /// <summary>Creates the formatter a tech support report is written with.</summary>
    public interface ITechSupportReportFormatterProvider
    {
        ITechSupportReportFormatter CreateFormatter(Stream stream);
    }
}
