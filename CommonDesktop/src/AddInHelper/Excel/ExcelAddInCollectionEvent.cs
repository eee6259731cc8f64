/*
 * Event data that carries one ExcelAddInEntry, set in the constructor and exposed through the
 * read-only Entry property.
 */
using System;

namespace Lorrorio.AddInHelper.Excel
{
    public class ExcelAddInCollectionEvent : EventArgs
    {
        private ExcelAddInEntry mEntry;

        public ExcelAddInCollectionEvent(ExcelAddInEntry entry)
        {
            mEntry = entry;
        }

        public ExcelAddInEntry Entry
        {
            get { return mEntry; }
        }
    }
}
