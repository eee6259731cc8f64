/*
 * Releases COM objects with Marshal.ReleaseComObject and traces the remaining reference count. It
 * can also force a full collection so unreferenced runtime callable wrappers get finalized. Null
 * and non-COM arguments count as success.
 */
namespace Lorrorio.Core.Utility
{
    using System;
    using System.Runtime.InteropServices;

    public static class COM
    {
        public static void ReleaseAll()
        {
            // Collecting and then waiting means the finalizers of wrappers found unreachable have
            // run before this returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public static void ReleaseObjects(string description, params object[] objects)
        {
            // Each object's return code is ignored, so one failure doesn't stop the rest.
            foreach (var instance in objects)
            {
                ReleaseObject(description, instance);
            }
        }

        public static void ReleaseObjects(params object[] objects)
        {
            ReleaseObjects(string.Empty, objects);
        }

        public static ReturnCode ReleaseObject(object instance)
        {
            return ReleaseObject(string.Empty, instance);
        }

        public static ReturnCode ReleaseObject(string description, object instance)
        {
            if (instance == null)
            {
                return ReturnCode.Success;
            }

            try
            {
                var referenceCount = Marshal.ReleaseComObject(instance);
                // ReleaseComObject returns the wrapper's remaining count, and Log.Trace returns
                // Success whether or not tracing is on.
                return Log.Trace(description, "ReferenceCount", referenceCount);
            }
            catch (ArgumentException)
            {
                // ignore - not a COM object
                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                // Any other failure is logged and returns Fail.
                return Log.Exception(x, description, "Potential COM object memory leak detected");
            }
        }
    }
}
