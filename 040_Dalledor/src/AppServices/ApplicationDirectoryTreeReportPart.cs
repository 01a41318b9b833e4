/*
 * Directory-tree report part rooted at a directory name produced from the entry assembly's
 * location; construction throws when Assembly.GetEntryAssembly returns null.
 */
using System;
using System.Reflection;
using Dalledor.Diagnostics;

namespace Dalledor.AppServices
{
    public class ApplicationDirectoryTreeReportPart : DirectoryTreeReportPart
    {
        public ApplicationDirectoryTreeReportPart()
            : base(DirectoryNameGenerator.FromAssemblyLocation(Assembly.GetEntryAssembly() ?? throw new Exception("No entry assembly.")))
        {
        }
    }
}
