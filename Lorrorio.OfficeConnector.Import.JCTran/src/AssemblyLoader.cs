/*
 * Loads an assembly from a file path, resolves one named type in it, and creates a single instance
 * of that type, with reflection helpers for its public static properties and methods. Derived
 * classes supply the assembly file name and type name. By default the path joins that file name to
 * a directory read from the local machine registry. The assembly, the type and the instance are
 * each cached in a field on first access, so each is resolved at most once per successful load.
 */
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Microsoft.Win32;
using System;
using System.Reflection;

namespace Lorrorio.OC.Import.JCTran {
    internal abstract class AssemblyLoader
    {
        private Assembly mAssembly;
        private Type mType;
        private object mInstance;

        protected abstract string AssemblyName { get; }
        protected abstract string TypeName { get; }

        /// <summary>
        /// MemberState calls AssemblyName, TypeName and AssemblyPath here, before a derived
        /// constructor body runs, so overrides must not rely on fields that a derived constructor
        /// sets.
        /// </summary>
        public AssemblyLoader()
        {
            mInstance = null;
            Log.Trace(MemberState);
        }

        protected virtual string AssemblyPath =>
            System.IO.Path.Combine(TimberlineSharedDirectoryPath, AssemblyName);

        internal object[] MemberState => new object[]
        {
            "AssemblyName", AssemblyName,
            "TypeName", TypeName,
            "AssemblyPath", AssemblyPath
        };

        /// <summary>
        /// If LoadFrom throws, mAssembly stays null, so the next access tries the load again.
        /// </summary>
        internal Assembly MyAssembly =>
            mAssembly ?? (mAssembly = OpenAssembly());

        /// <summary>
        /// Assembly.GetType(string) returns null for an unknown name, so a wrong TypeName is looked
        /// up again on each access and fails later in CreateInstance.
        /// </summary>
        internal Type MyType =>
            mType ?? (mType = MyAssembly.GetType(TypeName));

        private Assembly OpenAssembly()
        {
            Log.Trace("Loading", AssemblyPath);
            return Assembly.LoadFrom(AssemblyPath);
        }

        private string TimberlineSharedDirectoryPath =>
            Reg.GetValue(RegistryHive.LocalMachine, "SOFTWARE\\Timberline\\General", "Shared Directory", @"C:\Program Files (x86)\Timberline Office\Shared");

        /// <summary>
        /// The instance is typed dynamic, so callers bind its members at runtime, and a member name
        /// that does not exist only fails when it is called.
        /// </summary>
        public dynamic Instance => mInstance ?? (mInstance = GetInstance());

        /// <summary>
        /// Every failure is logged and rethrown with throw, which keeps the original exception and
        /// stack trace for the caller.
        /// </summary>
        private dynamic GetInstance()
        {
            try
            {
                return Activator.CreateInstance(MyType);
            }
            catch (System.IO.FileNotFoundException e)
            {
                Log.Exception(e);
                throw;
            }
            catch (TypeLoadException e)
            {
                Log.Exception(e);
                throw;
            }
            catch (TargetInvocationException e)
            {
                Log.Exception(e);
                throw;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }

        /// <summary>
        /// GetProperty returns null when no public static property has this name, and the next line
        /// then throws NullReferenceException.
        /// </summary>
        protected object GetStaticProperty(string propertyName)
        {
            var prop = MyType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static);
            return prop.GetValue(null, null);
        }

        protected void SetStaticProperty(string propertyName, object value)
        {
            var prop = MyType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static);
            prop.SetValue(null, value, null);
        }

        /// <summary>
        /// GetMethod by name alone throws AmbiguousMatchException when the method is overloaded,
        /// and args must match the parameter list.
        /// </summary>
        protected object InvokeStaticMethod(string methodName, params object[] args)
        {
            Log.Trace("methodName", methodName,
                      "args", args);
            var mInfoMi = MyType.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            return mInfoMi.Invoke(null, args);
        }
    }
}
