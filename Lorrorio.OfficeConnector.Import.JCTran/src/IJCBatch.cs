using System.Runtime.InteropServices;
using System;

namespace Lorrorio.OC.Import.JCTran
{
    /// <summary>
    /// This is the primary definition for the interface which
    /// includes a set of properties and methods that are exposed
    /// by the JC Transaction Service to create JC Transactions.
    /// In addition, initialization and disposal methods are
    /// available.
    /// </summary>
    [ComVisible(true), Guid("D38CA17D-26E1-4B2E-A638-2A12FC276DC9"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJCBatch
    {
        /// <summary>
        /// Must be called before any other member. It opens the company session and creates the
        /// batch from these values.
        /// </summary>
        void Initialize(
            string dataFolder, 
            string userName, 
            string password, 
            string appOfOrigin,
            string batchDesc, 
            DateTime batchDate);
        
        /// <summary>
        /// Starts the record that the property setters fill in, and SaveTransaction then stores it.
        /// </summary>
        void NewTransaction();
        
        void SaveTransaction();
        
        void PostBatch();
        
        void CommitTransactions();

        /// <summary>
        /// Declared on the interface so COM clients, which cannot use IDisposable through using
        /// blocks, can release the batch explicitly.
        /// </summary>
        void Dispose();

        #region --- Properties ---

        string Job         { get; set; }
        string Extra       { get; set; }
        string CostCode    { get; set; }
        string Category    { get; set; }
        /// <summary>
        /// Holds one of the int codes exposed by wJctConstants.wTransactionTypes.
        /// </summary>
        int TransactionType  { get; set; }
        DateTime TransactionDate  { get; set; }
        DateTime AccountingDate   { get; set; }
        string Description        { get; set; }
        double Amount             { get; set; }
        double Units              { get; set; }

        double UnitCost
        {
            get;
            set;
        }

        string Reference1         { get; set; }
        string Reference2         { get; set; }

        #endregion

        #region --- Methods ---

        void ReplaceValue(double newValue);
        void AddValue(double valueToAdd);

        void CancelTransaction();

        #endregion
    }
}
