/*
 * Loads locale strings from an XML document into a flat dictionary keyed by dotted element paths.
 * For example, <Locale Id="en"><Page><Title>Hi</Title></Page></Locale> yields Locale.Id=en and
 * Locale.Page.Title=Hi. The locale Id is read from the Locale.Id key, so the root element must be
 * named Locale for an id to be found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Dalledor.Http.Content
{
    public class XmlLocale : ILocale
    {
        /// <summary>
        /// The resource stream is disposed once loading ends, and a missing resource throws
        /// ArgumentException.
        /// </summary>
        public static XmlLocale FromResource(Assembly assembly, string resourceName)
        {
            Verify.Argument.IsNotNull(assembly, nameof(assembly));
            Verify.Argument.IsNeitherNullNorWhitespace(resourceName, nameof(resourceName));

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new ArgumentException("Specified resource was not found.", nameof(resourceName));
                }
                return new XmlLocale(stream);
            }
        }

        public XmlLocale(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            _strings = new Dictionary<string, string>();
            // A DTD is parsed while the XmlResolver is null, so no external resource is fetched
            // during loading.
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
            {
                Load(XDocument.Load(reader).Root, string.Empty);
            }
        }

        /// <summary>
        /// Returns %UNKNOWN% when the document defines no Locale.Id key.
        /// </summary>
        public string Id
        {
            get
            {
                string id;

                if (_strings.TryGetValue("Locale.Id", out id))
                {
                    return id;
                }

                return "%UNKNOWN%";
            }
        }

        /// <summary>
        /// The root path is the root element's own name, and each nested level adds a dot and the
        /// child's local name.
        /// </summary>
        private void Load(XElement element, string path)
        {
            path = string.IsNullOrWhiteSpace(path) ? element.Name.LocalName : (path + PathSeparator + element.Name.LocalName);

            // Attributes in a namespace, such as xmlns declarations, are skipped.
            foreach (var a in element.Attributes().Where(a => string.IsNullOrWhiteSpace(a.Name.Namespace.NamespaceName)))
            {
                AddString(path + PathSeparator + a.Name.LocalName, a.Value);
            }

            foreach (var nestedElement in element.Elements())
            {
                // An element with attributes or children recurses, so any text it holds directly
                // is not stored. Only leaf elements contribute their text.
                if (nestedElement.HasAttributes || nestedElement.HasElements)
                {
                    Load(nestedElement, path);
                }
                else
                {
                    // The LocalName is used, as elsewhere, so any namespace is left out of the
                    // key.
                    AddString(path + PathSeparator + nestedElement.Name.LocalName, nestedElement.Value);
                }
            }
        }

        private void AddString(string id, string value)
        {
            // A repeated key overwrites the earlier value, so the last one in document order wins.
            _strings[id] = value;
        }

        public bool TryGetContent(string contentId, out string content)
        {
            return _strings.TryGetValue(contentId, out content);
        }

        private const string PathSeparator = ".";

        private readonly Dictionary<string, string> _strings;
    }
}
