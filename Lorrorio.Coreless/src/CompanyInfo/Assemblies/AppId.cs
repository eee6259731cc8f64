/*
 * Describes an application by its family and titles, plus facts read from its root assembly: a
 * simple-name key, a version string, a folder and a file name. Assemblies turns an assembly's code
 * base into a local path and splits it into folder and file. AppId's constructor relies on that
 * split to fill Path and AssemblyFile.
 */
using System;
using System.IO;
using System.Reflection;
using Lorrorio.Coreless.Log;

namespace Lorrorio.Coreless.CompanyInfo.Assemblies
{
    public class AppId
    {
        public AppId(Assembly root, string family, string longTitle, string shortTitle)
        {
            Family = family;
            LongTitle = longTitle;
            ShortTitle = shortTitle;
            // The titles are set before caching. root must not be null, because MakeKey reads its
            // FullName before SourceFolder's null check is ever reached.
            CacheAssemblyProperties(root);
        }

        private void CacheAssemblyProperties(Assembly root)
        {
            Key = KnownAssemblies.MakeKey(root);
            Version = Convert.ToString(root.GetName().Version);
            String fileName;
            Path = Assemblies.SourceFolder(root, out fileName);
            AssemblyFile = fileName;
        }

        public string Key { get; internal set; }
        public string Family { get; internal set; }
        public string LongTitle { get; internal set; }
        public string ShortTitle { get; internal set; }
        public string AssemblyFile { get; internal set; }
        public string Path { get; internal set; }
        public string Version { get; internal set; }
    }

    public class Assemblies
    {
        public static String SourcePath(Assembly assembly)
        {
            // Only direct callers see this placeholder, because SourceFolder checks for null
            // itself and never passes a null here.
            if (assembly == null)
                return @"Not loaded";

            // CodeBase is a URI, and LocalPath turns a file URI into an ordinary file-system path.
            var uri = new Uri(assembly.CodeBase);
            return uri.LocalPath;
        }

        public static string SourceFolder(Assembly assembly)
        {
            String fileName;
            return SourceFolder(assembly, out fileName);
        }

        public static string SourceFolder(Assembly assembly, out String fileName)
        {
            if (assembly == null)
            {
                fileName = null;
                return string.Empty;
            }

            var path = SourcePath(assembly);
            fileName = Path.GetFileName(path);
            return Path.GetDirectoryName(path);
        }
    }
}
