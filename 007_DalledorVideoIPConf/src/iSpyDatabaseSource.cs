/*
 * Fills a CameraConnectionStringsDatabase from two XML files embedded in the assembly, Sources.xml
 * and then Extra.xml. Each Manufacturer element maps to a manufacturer. Each url element maps to a
 * connection string under the model named by its version attribute. Because lookups go through
 * GetOrCreate, entries from both files that share names merge into the same manufacturer and
 * model.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Resources;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Provides a data source for populating a <see cref="CameraConnectionStringsDatabase"/> instance
    /// with data from iSpy camera URL database.
    /// </summary>
    public class iSpyDatabaseSource
    {
        public iSpyDatabaseSource()
        {
        }

        private static Stream GetDatabaseStream(string fileName)
        {
            // The resource name is this namespace prefix followed by the file name.
            var name = "Dalledor.Video.IPConf.Data." + fileName;
            return typeof(iSpyDatabaseSource).Assembly.GetManifestResourceStream(name);
        }

        private static XDocument LoadDatabase(string fileName)
        {
            using (var stream = GetDatabaseStream(fileName))
            {
                return XDocument.Load(stream);
            }
        }

        private static string TryGetProtocol(string prefix)
        {
            if (prefix == null || !prefix.EndsWith("://"))
                return null;
            return prefix.Substring(0, prefix.Length - "://".Length);
        }

        /// <summary>
        /// Removes one leading slash, since BuildFullConnectionString and TestRTSP insert the
        /// separator themselves; blank input becomes empty.
        /// </summary>
        private static string FixRelativeUrl(string relativeUrl)
        {
            if (string.IsNullOrWhiteSpace(relativeUrl))
                return string.Empty;
            if (relativeUrl[0] == '/')
                return relativeUrl.Substring(1);
            return relativeUrl;
        }

        private static void Load(XDocument doc, CameraConnectionStringsDatabase database)
        {
            var root = doc.Element("Manufacturers");
            foreach (var man in root.Elements("Manufacturer"))
            {
                var manName = (string) man.Attribute("name");
                var manufacturer = database.GetOrCreateManufacturer(manName);
                foreach (var u in man.Elements("url"))
                {
                    var modName = (string) u.Attribute("version");
                    var prefix = (string) u.Attribute("prefix");
                    var url = (string) u.Attribute("url");
                    var source = (string) u.Attribute("Source");
                    var protocol = TryGetProtocol(prefix);
                    if (protocol != null)
                    {
                        var model = manufacturer.GetOrCreateModel(modName);
                        // Port is left null, so BuildFullConnectionString writes no port into the
                        // URL.
                        var urlItem = new CameraConnectionString(protocol, null, FixRelativeUrl(url), source);
                        model.AddConnectionString(urlItem);
                    }
                }
            }
        }
        
        /// <summary>
        /// Loads the data into the specified database.
        /// </summary>
        public void Load(CameraConnectionStringsDatabase database)
        {
            Verify.Argument.IsNotNull(database, nameof(database));
            
            // Sources.xml is loaded first, so its models and connection strings come before those
            // from Extra.xml in each list.
            Load(LoadDatabase("Sources.xml"), database);
            Load(LoadDatabase("Extra.xml"), database);
        }
    }
}
