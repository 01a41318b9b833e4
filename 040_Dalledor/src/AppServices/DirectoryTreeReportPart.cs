/*
 * Adds a text entry to a tech-support report that draws the given directory as a tree, listing
 * subdirectories before files at each level. The formatter supplies the entry stream; the nested
 * formatter walks the file system recursively and prints one line per entry with box-drawing
 * branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dalledor.Framework;

namespace Dalledor.AppServices
{
    public class DirectoryTreeReportPart : ITechSupportReportPart
    {
        private const string DefaultReportEntryName = "Directory.txt";

        public DirectoryTreeReportPart(string directoryName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(directoryName, nameof(directoryName));

            DirectoryName = directoryName;
            ReportEntryName = DefaultReportEntryName;
        }

        public string DirectoryName { get; }

        public string ReportEntryName { get; set; }

        public void Write(ITechSupportReportFormatter formatter)
        {
            Verify.Argument.IsNotNull(formatter, nameof(formatter));

            using var stream = formatter.CreateEntry(ReportEntryName);
            // The writer leaves the stream open; declared after it, the writer is disposed first
            // and flushes before the entry stream closes.
            using var writer = new StreamWriter(stream, Encoding.UTF8, 1024, true);
            DirectoryStructureFormatter.Write(DirectoryName, writer);
        }

        private static class DirectoryStructureFormatter
        {
            private static T[] JoinArrays<T>(T[] a1, T[] a2)
            {
                var result = new T[a1.Length + a2.Length];
                Array.Copy(a1, 0, result, 0, a1.Length);
                Array.Copy(a2, 0, result, a1.Length, a2.Length);
                return result;
            }

            /// <summary>
            /// Each char in levels stands for one ancestor: '│' when that ancestor still has
            /// siblings below it, a space when it was the last.
            /// </summary>
            private static void PrintLevels(List<char> levels, TextWriter writer)
            {
                foreach (var c in levels)
                {
                    writer.Write(c);
                    writer.Write(' ');
                }
            }

            private static void PrintName(string name, bool isLast, TextWriter writer)
            {
                writer.Write(isLast ? '└' : '├');
                writer.Write(' ');
                writer.WriteLine(name);
            }

            /// <summary>
            /// Example: a root holding subdirectory "a" (not last), which holds file "f", prints "└
            /// root", then "  ├ a", then "  │ └ f".
            /// </summary>
            private static void PrintDirectory(DirectoryInfo di, List<char> levels, bool isLast, TextWriter writer)
            {
                PrintLevels(levels, writer);
                PrintName(di.Name, isLast, writer);
                levels.Add(isLast ? ' ' : '│');
                FileSystemInfo[] subentries;
                try
                {
                    subentries = JoinArrays<FileSystemInfo>(di.GetDirectories(), di.GetFiles());
                }
                catch (Exception ex)
                {
                    PrintLevels(levels, writer);
                    PrintName(ex.Message, true, writer);
                    levels.RemoveAt(levels.Count - 1);
                    return;
                }
                for (var i = 0; i < subentries.Length; i++)
                {
                    if (subentries[i] is DirectoryInfo subdi)
                        PrintDirectory(subdi, levels, i == subentries.Length - 1, writer);
                    else
                    {
                        PrintLevels(levels, writer);
                        PrintName(subentries[i].Name, i == subentries.Length - 1, writer);
                    }
                }
                // Removes this directory's marker so the caller's levels list is as it was before
                // the call.
                levels.RemoveAt(levels.Count - 1);
            }

            public static void Write(string path, TextWriter writer)
            {
                PrintDirectory(new DirectoryInfo(path), new List<char>(), true, writer);
            }
        }
    }
}
