// Stand-in for a resource that mono's System.Data lacks: OdbcConnection.GetSchema reads its
// collections (Tables, Columns, Indexes, ...) from the manifest resource
// "System.Data.Odbc.OdbcMetaData.xml" of the assembly it is in, which the .NET Framework holds and
// mono's build leaves out. When the runtime cannot find a resource it asks AppDomain.ResourceResolve;
// this hands on to the same resource in the System.Data.Odbc package (its netstandard2.0 build,
// copied to odbc/ beside the program), read only, none of its code run.
using System;
using System.IO;
using System.Reflection;

namespace Lorrorio.Stubs
{
    public static class OdbcMetaData
    {
        private const string ResourceName = "System.Data.Odbc.OdbcMetaData.xml";
        private static Assembly source;

        public static void Register()
        {
            if (source != null) return;
            source = Assembly.ReflectionOnlyLoadFrom(Path.Combine(Path.GetDirectoryName(typeof(OdbcMetaData).Assembly.Location), "odbc", "System.Data.Odbc.dll"));
            AppDomain.CurrentDomain.ResourceResolve += (sender, e) => e.Name == ResourceName ? source : null;
        }
    }
}
