/*
 * Header texts that serve as keys for the file list view's four columns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Lorrorio.Core;
using Lorrorio.Core.Events;
using Lorrorio.Core.Folders;
using Lorrorio.Core.FileSystem;
using Lorrorio.Core.Forms;
using Lorrorio.Core.Net;


using Lorrorio.Core.Utility;
using Lorrorio.CoreUI.Utility;
using Lorrorio.Core.Structured;

using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.Forms;
using Lorrorio.CoreUI.Controls.CommonErrorProvider;
using Lorrorio.CoreUI.FileSystem;

using Lorrorio.CoreUI.Printing;

namespace Lorrorio.Common.Desktop.FileListView
{
    static class ColumnKeys
    {
        public const string Name = "Name";
        /// <summary>
        /// The key is the displayed heading "Date modified", not the member name, so lookups must
        /// use this constant.
        /// </summary>
        public const string Modified = "Date modified";
        public const string Type = "Type";
        public const string Size = "Size";
    }
}
