#region Using Directives. DO NOT EDIT ANYTHING IN THIS REGION if you are unsure.

using Lorrorio.Core;

#endregion

namespace Lorrorio.Paris
{
    public class cInterface : Core.Collections.IKeyedItem
    {
        public cInterface()
        {
        }

        ~cInterface()
        {
        }

        public string Key => InterfaceKey;

        internal string InterfaceKey { get; set; }

        internal void Free()
        {
        }

        public cApplication.PostMethod PostMethod { get; private set; }

        public bool CreateEntries { get; private set; }

        public bool InterfaceActive { get; private set; }

        public string ModuleId { get; private set; }

        internal void Initialize(string svModuleID, cApplication.PostMethod evPostingMethod = cApplication.PostMethod.None, bool bvActive = false, bool bvCreateEntries = false)
        {
            InterfaceActive = bvActive;
            CreateEntries = bvCreateEntries;
            PostMethod = evPostingMethod;
            ModuleId = svModuleID;
        }


    }
}
