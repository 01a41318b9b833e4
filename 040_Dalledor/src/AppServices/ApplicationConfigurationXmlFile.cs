/*
 * Base class for a configuration file kept as XML inside a profile directory. Load reads the file
 * and hands its root section to the subclass's LoadCore, while Save has SaveCore write a fresh
 * root section and then swaps it in through a temporary file. Every load problem, from a missing
 * or empty file to a parse error or a throwing LoadCore, ends in LoadDefaultsCore rather than an
 * exception reaching the caller. The Loaded flag is set by a successful LoadCore or
 * LoadDefaultsCore, and the default CanSave checks it, so Save expects a prior Load or
 * LoadDefauts. Exceptions for which IsCritical returns true are never caught here.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Dalledor.Diagnostics.Logs;
using Dalledor.Storage;
using Dalledor.Storage.Xml;
using Dalledor.XmlUtility;

namespace Dalledor.AppServices
{
    public abstract class ApplicationConfigurationXmlFile : IApplicationConfigurationFile
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ApplicationConfigurationXmlFile));

        [NotNull]
        public string Id { get; }

        [NotNull]
        public IApplicationProfileDirectory Directory { get; }

        [NotNull]
        public string FileName { get; }

        [NotNull]
        public string FullName { get; }

        /// <summary>
        /// The reader and writer contexts are passed to XmlDataFormat on every load and save;
        /// subclasses override them to change how the XML is parsed or written.
        /// </summary>
        protected virtual XmlReaderContext XmlReaderContext => XmlReaderContext.Default;

        protected virtual XmlWriterContext XmlWriterContext => XmlWriterContext.Default;

        /// <summary>
        /// When true, Save logs one line per XmlDiff change between the file on disk and the new
        /// content, or a creation message when no file existed.
        /// </summary>
        protected virtual bool LogConfigurationChanges => true;

        /// <summary>
        /// Becomes true once LoadCore or LoadDefaultsCore finishes without throwing, and nothing
        /// here sets it back to false; if both fail on the first load it stays false, and with the
        /// default CanSave the file on disk is then left untouched.
        /// </summary>
        protected bool Loaded { get; private set; }

        protected virtual bool CanLoad => true;

        protected virtual bool CanSave => Loaded;

        /// <summary>
        /// Name of the child element under the XML document root that holds this file's settings;
        /// Load falls back to defaults when that element is absent.
        /// </summary>
        protected abstract string RootSectionName { get; }

        /// <summary>
        /// The file name is checked against Path.GetInvalidFileNameChars, so it cannot carry a
        /// directory separator, and FullName is fixed here from the directory's path.
        /// </summary>
        protected ApplicationConfigurationXmlFile(string id, IApplicationProfileDirectory directory, string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));
            Verify.Argument.IsNotNull(directory, nameof(directory));
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            Verify.Argument.IsFalse(fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0, nameof(fileName), "File name contains invalid characters.");

            Id = id;
            Directory = directory;
            FileName = fileName;

            FullName = directory.GetFilePath(fileName);
        }

        /// <summary>
        /// The default does nothing, so the defaults are whatever state the subclass already holds;
        /// overrides may throw, and LoadDefaultsSafe absorbs that.
        /// </summary>
        protected virtual void LoadDefaultsCore()
        {

        }

        /// <summary>
        /// Runs LoadDefaultsCore and reports success as a bool instead of throwing; log is false
        /// only where the caller writes one combined error message covering both the load failure
        /// and the defaults outcome.
        /// </summary>
        private bool LoadDefaultsSafe(bool log = true)
        {
            try
            {
                LoadDefaultsCore();
                Loaded = true;
                return true;
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                if (log)
                {
                    Log.Error($"Configuration: failed to load default version of '{FileName}'.");
                }

                return false;
            }
        }

        /// <summary>
        /// Receives the reader for the RootSectionName child; a non-critical exception thrown here
        /// is caught by Load, which then runs LoadDefaultsSafe and reports LoadedDefaults.
        /// </summary>
        protected abstract void LoadCore(IObjectStorageReader reader);

        /// <summary>
        /// Applies defaults without reading the file at all, unless CanLoad is false.
        /// </summary>
        public ConfigurationFileLoadResult LoadDefauts()
        {
            if (!CanLoad)
            {
                return ConfigurationFileLoadResult.NotAvailable;
            }

            LoadDefaultsSafe();

            return ConfigurationFileLoadResult.LoadedDefaults;
        }

        /// <summary>
        /// The result is Loaded only when the file parses, contains the root section and LoadCore
        /// completes. A missing file, a zero-length file, a missing section, a parse error or a
        /// LoadCore failure all yield LoadedDefaults.
        /// </summary>
        public ConfigurationFileLoadResult Load()
        {
            if (!CanLoad)
            {
                return ConfigurationFileLoadResult.NotAvailable;
            }

            // A missing file is the normal first-run case and falls through to defaults without a
            // log entry.
            if (File.Exists(FullName))
            {
                try
                {
                    // FileShare.Read lets other readers open the file while this stream is open.
                    using (var stream = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // A zero-length file is caught here before any parsing is attempted and is
                        // treated like an absent file, but with a warning.
                        if (stream.Length == 0)
                        {
                            Log.Warn($"Configuration: file '{FileName}' is empty, loading defaults.");
                            LoadDefaultsSafe();
                            return ConfigurationFileLoadResult.LoadedDefaults;
                        }

                        // The callback's return value becomes Load's result. Exceptions from
                        // opening or parsing the stream land in the outer catch, while LoadCore
                        // failures are handled inside the callback.
                        return XmlDataFormat.DeserializeFrom(stream, XmlReaderContext, reader =>
                        {
                            var sectionReader = reader.TryGetChildStorage(RootSectionName);

                            if (sectionReader != null)
                            {
                                try
                                {
                                    LoadCore(sectionReader);
                                    Loaded = true;
                                }
                                catch (Exception exception) when (!exception.IsCritical())
                                {
                                    // Defaults are loaded quietly so that a single error entry
                                    // records both the original exception and whether defaults
                                    // succeeded.
                                    if (LoadDefaultsSafe(false))
                                    {
                                        Log.Error($"Configuration: failed to load file '{FileName}', defaults loaded.", exception);
                                    }
                                    else
                                    {
                                        Log.Error($"Configuration: failed to load file '{FileName}', defaults also failed to load.", exception);
                                    }

                                    return ConfigurationFileLoadResult.LoadedDefaults;
                                }

                                return ConfigurationFileLoadResult.Loaded;
                            }

                            Log.Warn($"Configuration: file '{FileName}' does not have root section '{RootSectionName}', loading defaults.");
                            LoadDefaultsSafe();
                            return ConfigurationFileLoadResult.LoadedDefaults;
                        });
                    }
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                    Log.Error($"Configuration: failed to parse file '{FileName}', loading defaults.", exception);
                    LoadDefaultsSafe();
                    return ConfigurationFileLoadResult.LoadedDefaults;
                }
            }

            LoadDefaultsSafe();
            return ConfigurationFileLoadResult.LoadedDefaults;
        }

        /// <summary>
        /// Writes settings into the RootSectionName child, which Save opens and closes around this
        /// call; nothing reaches disk if it throws, because output goes to memory first.
        /// </summary>
        protected abstract void SaveCore(IObjectStorageWriter writer);

        /// <summary>
        /// Works in stages so the existing file is replaced only after the new content is fully
        /// produced: serialize to memory, copy to FullName.temp, then replace or move over
        /// FullName. Each stage logs and returns Failed on a non-critical exception, and the
        /// finally block removes any leftover temporary file.
        /// </summary>
        public ConfigurationFileSaveResult Save()
        {
            if (!CanSave)
            {
                return ConfigurationFileSaveResult.NotAvailable;
            }

            var tempFileName = FullName + ".temp";

            try
            {
                // Creates the profile directory if needed; without it the temporary file could not
                // be created on a first save.
                Directory.EnsureExists();
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Error(
                    $"Configuration: "
                    + $"failed to create directory '{Directory.FullPath}' for file '{FileName}'.",
                    exception);
                return ConfigurationFileSaveResult.Failed;
            }

            try
            {
                // Serializing into memory first means a throwing SaveCore leaves both the target
                // and the temporary file untouched.
                using (var memoryStream = new MemoryStream())
                {
                    try
                    {
                        XmlDataFormat.SerializeTo(memoryStream, XmlWriterContext, writer =>
                        {
                            var sectionWriter = writer.BeginChildObject(RootSectionName);
                            SaveCore(sectionWriter);
                            writer.EndChildObject(sectionWriter);
                        });
                    }
                    catch (Exception exception) when (!exception.IsCritical())
                    {
                        Log.Error($"Configuration: failed to serialize file '{FileName}'.", exception);
                        return ConfigurationFileSaveResult.Failed;
                    }

                    memoryStream.Seek(0, SeekOrigin.Begin);

                    try
                    {
                        // FileMode.Create truncates a temporary file left over from an earlier
                        // run.
                        using (var fileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            memoryStream.WriteTo(fileStream);
                        }
                    }
                    catch (Exception exception) when (!exception.IsCritical())
                    {
                        Log.Error($"Configuration: failed to save temporary file '{FileName}.temp'.", exception);
                        return ConfigurationFileSaveResult.Failed;
                    }

                    // The old file is read for comparison before File.Replace, because the swap
                    // moves it to the .bak name.
                    if (File.Exists(FullName))
                    {
                        if (LogConfigurationChanges)
                        {
                            XDocument oldDocument = null;

                            try
                            {
                                // A corrupt or unreadable previous file only produces a warning;
                                // the save continues without a change log.
                                oldDocument = XDocument.Load(FullName);
                            }
                            catch (Exception exception) when (!exception.IsCritical())
                            {
                                Log.Warn($"Configuration: failed to load previous version of file '{FileName}' to compare.", exception);
                            }

                            if (oldDocument != null)
                            {
                                try
                                {
                                    // XDocument.Load reads from the stream's current position, so
                                    // the buffer is rewound before the new content is parsed for
                                    // comparison.
                                    memoryStream.Seek(0, SeekOrigin.Begin);
                                    var newDocument = XDocument.Load(memoryStream);

                                    foreach (var change in XmlDiff.Compare(oldDocument, newDocument))
                                    {
                                        Log.Info(change.ToString());
                                    }
                                }
                                catch (Exception exception) when (!exception.IsCritical())
                                {
                                    Log.Warn($"Configuration: failed to compare versions of file '{FileName}'.", exception);
                                }
                            }
                        }

                        var backupFileName = FullName + ".bak";

                        // File.Replace puts the temporary file in place of FullName and keeps the
                        // previous content as FullName.bak.
                        File.Replace(tempFileName, FullName, backupFileName);
                    }
                    else
                    {
                        // With no existing file there is nothing to back up or compare, so the
                        // temporary file is simply renamed into place.
                        File.Move(tempFileName, FullName);

                        if (LogConfigurationChanges)
                        {
                            Log.Info($"Configuration: created new file '{FileName}'.");
                        }
                    }

                    return ConfigurationFileSaveResult.Saved;
                }
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Error($"Configuration: failed to save file '{FileName}'.", exception);
                return ConfigurationFileSaveResult.Failed;
            }
            finally
            {
                // Runs on success and failure alike. After a successful Replace or Move the
                // temporary file is gone, so this only deletes leftovers from a failed stage, and
                // a failed delete is logged without changing the result.
                try
                {
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                    Log.Error($"Configuration: failed to remove temporary file '{FileName}.temp'.", exception);
                }
            }
        }
    }
}
