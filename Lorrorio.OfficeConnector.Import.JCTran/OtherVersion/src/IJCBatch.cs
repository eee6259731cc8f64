/*
 * Declares a COM-visible dual interface with three groups of members: an initialization call that
 * takes a folder, credentials and batch details, per-transaction field properties, and batch
 * operations.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrorio.OC.Import.JCTran
{
    /// <summary>
    /// Dual lets COM clients bind either through the vtable or by name through IDispatch, and the
    /// Guid is the interface ID those clients bind to.
    /// </summary>
    [ComVisible(true)]
    [Guid("D38CA17D-26E1-4B2E-A638-2A12FC276DC9")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJCBatch
    {
        void Initialize(string dataFolder, string userName, string password, string appOfOrigin, string batchDesc, DateTime batchDate);
        void NewTransaction();
        void SaveTransaction();
        void PostBatch();
        void CommitTransactions();
        void Dispose();

        /// <summary>
        /// Declaration order fixes the vtable slots, so reordering members breaks early-bound
        /// clients.
        /// </summary>
        string Job { get; set; }
        string Extra { get; set; }
        string CostCode { get; set; }
        string Category { get; set; }
        int TransactionType { get; set; }
        DateTime TransactionDate { get; set; }
        DateTime AccountingDate { get; set; }
        string Description { get; set; }
        double Amount { get; set; }
        double Units { get; set; }
        double UnitCost { get; set; }
        string Reference1 { get; set; }
        string Reference2 { get; set; }

        void ReplaceValue(double newValue);
        void AddValue(double valueToAdd);
        void CancelTransaction();
    }
}
