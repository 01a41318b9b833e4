using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Dalledor.AppServices;

/// <summary>
/// Provides extension methods for the <see cref="IApplicationConfiguration"/> interface.
/// </summary>
public static class ApplicationConfigurationExtensions
{
    private static bool ShouldProcess(
        IApplicationConfigurationFile? configurationFile,
        Predicate<IApplicationConfigurationFile>? filter)
    {
        // Null entries are skipped for configurations that do not validate their files, such as
        // other implementations.
        return configurationFile != null &&
               (filter == null || filter(configurationFile));
    }

    /// <summary>
    /// Loads configuration from the specified application's configuration.
    /// </summary>
    /// <param name="configuration">
    /// The <see cref="IApplicationConfiguration"/> instance.
    /// </param>
    /// <param name="filter">
    /// The predicate that determines which files should be processed.
    /// </param>
    /// <returns>
    /// <see cref="ApplicationConfigurationLoadResults"/> object that describes results of the load operation.
    /// </returns>
    public static ApplicationConfigurationLoadResults Load(
        this IApplicationConfiguration configuration,
        Predicate<IApplicationConfigurationFile>? filter = null)
    {
        Verify.Argument.IsNotNull(configuration);

        var results = new Dictionary<IApplicationConfigurationFile, ConfigurationFileLoadResult>();
        foreach (var file in configuration.Files)
        {
            if (ShouldProcess(file, filter))
            {
                ConfigurationFileLoadResult result;
                try
                {
                    // A failure in one file must not stop the others; non-critical exceptions
                    // become NotAvailable.
                    result = file.Load();
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                    result = ConfigurationFileLoadResult.NotAvailable;
                }
                // Files excluded by the filter get no entry, and the indexers report NotAvailable
                // for them.
                results[file] = result;
            }
        }
        return new ApplicationConfigurationLoadResults(results);
    }

    /// <summary>
    /// Saves configuration from the specified application's configuration.
    /// </summary>
    /// <param name="configuration">
    /// The <see cref="IApplicationConfiguration"/> instance.
    /// </param>
    /// <param name="filter">
    /// The predicate that determines which files should be processed.
    /// </param>
    /// <returns>
    /// <see cref="ApplicationConfigurationSaveResults"/> object that describes results of the save operation.
    /// </returns>
    public static ApplicationConfigurationSaveResults Save(
        this IApplicationConfiguration configuration,
        Predicate<IApplicationConfigurationFile>? filter = null)
    {
        Verify.Argument.IsNotNull(configuration);

        var results = new Dictionary<IApplicationConfigurationFile, ConfigurationFileSaveResult>();
        foreach (var file in configuration.Files)
        {
            if (ShouldProcess(file, filter))
            {
                ConfigurationFileSaveResult result;
                try
                {
                    result = file.Save();
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                    result = ConfigurationFileSaveResult.Failed;
                }
                results[file] = result;
            }
        }
        return new ApplicationConfigurationSaveResults(results);
    }

    /// <summary>
    /// Writes all configuration files of the specified application's configuration to the output stream.
    /// </summary>
    /// <param name="configuration">
    /// The <see cref="IApplicationConfiguration"/> instance.
    /// </param>
    /// <param name="outputStream">
    /// The output stream to backup to.
    /// </param>
    /// <param name="filter">
    /// The predicate that determines which files should be processed.
    /// </param>
    /// <returns>
    /// <see cref="ApplicationConfigurationSaveResults"/> object that describes results of the save operation.
    /// </returns>
    public static ApplicationConfigurationSaveResults BackupTo(
        this IApplicationConfiguration configuration,
        Stream outputStream,
        Predicate<IApplicationConfigurationFile>? filter = null)
    {
        Verify.Argument.IsNotNull(configuration);
        Verify.Argument.IsNotNull(outputStream);

        var results = new Dictionary<IApplicationConfigurationFile, ConfigurationFileSaveResult>();
        // leaveOpen is true, so the caller keeps ownership of outputStream. Disposing the archive
        // writes the zip's central directory.
        using (var archive = new ZipArchive(outputStream, ZipArchiveMode.Create, true))
        {
            foreach (var file in configuration.Files)
            {
                if (ShouldProcess(file, filter))
                {
                    var fileFullName = file.Directory.GetFilePath(file.FileName);
                    // Files that do not exist on disk are left out of the archive and report
                    // NotAvailable.
                    if (File.Exists(fileFullName))
                    {
                        // Entries are keyed by file name only, so two files with the same name in
                        // different directories would both produce an entry of that name.
                        var zipEntry = archive.CreateEntry(file.FileName);
                        // FileShare.Read lets other readers keep the file open while it is copied.
                        using (var inputStream = new FileStream(fileFullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (var entryStream = zipEntry.Open())
                        {
                            // Any I/O exception here is not caught, so it ends the backup; the
                            // archive is still disposed by the using block.
                            inputStream.CopyTo(entryStream);
                        }
                        results[file] = ConfigurationFileSaveResult.Saved;
                    }
                }
            }
        }
        return new ApplicationConfigurationSaveResults(results);
    }

    /// <summary>
    /// Reads all configuration files of the specified application's configuration from the input stream.
    /// </summary>
    /// <param name="configuration">
    /// The <see cref="IApplicationConfiguration"/> instance.
    /// </param>
    /// <param name="sourceStream">
    /// The input stream to restore from.
    /// </param>
    /// <param name="filter">
    /// The predicate that determines which files should be processed.
    /// </param>
    /// <returns>
    /// <see cref="ApplicationConfigurationLoadResults"/> object that describes results of the load operation.
    /// </returns>
    public static ApplicationConfigurationLoadResults RestoreFrom(
        this IApplicationConfiguration configuration,
        Stream sourceStream,
        Predicate<IApplicationConfigurationFile>? filter = null)
    {
        Verify.Argument.IsNotNull(configuration);
        Verify.Argument.IsNotNull(sourceStream);

        var results = new Dictionary<IApplicationConfigurationFile, ConfigurationFileLoadResult>();
        // leaveOpen is true, so the caller still owns sourceStream after the restore.
        using (var archive = new ZipArchive(sourceStream, ZipArchiveMode.Read, true))
        {
            foreach (var file in configuration.Files)
            {
                if (ShouldProcess(file, filter))
                {
                    // A missing entry leaves the file on disk untouched, and it reports
                    // NotAvailable.
                    var fileEntry = archive.GetEntry(file.FileName);
                    if (fileEntry != null)
                    {
                        using (var inputStream = fileEntry.Open())
                        using (var outputStream = new FileStream(file.FullName, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            inputStream.CopyTo(outputStream);
                        }
                        // The load runs after the output stream is closed, so the file is complete
                        // and no longer locked.
                        ConfigurationFileLoadResult result;
                        try
                        {
                            result = file.Load();
                        }
                        catch (Exception exception) when (!exception.IsCritical())
                        {
                            result = ConfigurationFileLoadResult.NotAvailable;
                        }
                        results[file] = result;
                    }
                }
            }
        }
        return new ApplicationConfigurationLoadResults(results);
    }
}
