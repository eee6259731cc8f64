/*
 * Event arguments that carry a single ExcelAddInEntry, set once by the constructor and exposed
 * through the read-only Entry property.
 */
#region using

using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.ServiceProcess;

#endregion

namespace Lorrorio.AddInHelper.Excel
{
  public class ExcelAddInCollectionEvent : EventArgs
  {
    public ExcelAddInCollectionEvent(ExcelAddInEntry entry)
    {
      mEntry = entry;
    }
    public ExcelAddInEntry Entry
    {
      get { return mEntry; } 
    }
    private ExcelAddInEntry mEntry;
  }
}
