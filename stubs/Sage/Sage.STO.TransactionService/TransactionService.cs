// Stand-in for the accounting host's transaction service (Sage.STO.TransactionService): a service is
// made for a connected company session and creates job cost batches. A batch keeps the JCT rows it
// is given, checks their required columns when they are processed, and Post writes them, with the
// batch header, to the new JCT file the working set names in the company data folder (a DataSet as
// XML with its schema, so a run can read it back).
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Sage.AOF;
using Sage.Data.CRE;
using Sage.STO.TransactionServiceJCAddin;
using Columns = Sage.STO.TransactionServiceJCAddin.JctConstants.JctColumnNames;

namespace Sage.STO.TransactionService
{
    public class TransactionService
    {
        public static string EntityParametersKey
        {
            get { return "EntityParameters"; }
        }

        private readonly CRESession mSession;

        internal TransactionService(CRESession session)
        {
            mSession = session;
        }

        public TransactionBatch CreateTransactionBatch(string type, long security, WorkingSet workingSet, string appOfOrigin, string description, DateTime batchDate)
        {
            if (type != JctConstants.TransactionServiceTypes.MiscTransactions)
                throw new NotSupportedException("Unknown transaction service type " + type + ".");
            return new TransactionBatch(mSession, security, workingSet, appOfOrigin, description, batchDate);
        }
    }

    public static class TransactionServiceFactory
    {
        public static TransactionService CreateTransactionService(CRESession session, string developerId)
        {
            if (!session.IsConnected)
                throw new InvalidOperationException("The company connections have not been established.");
            return new TransactionService(session);
        }
    }

    public class TransactionBatch : IDisposable
    {
        private static readonly string[] mRequired = { Columns.Job, Columns.TransactionType, Columns.TranDate, Columns.AccountingDate };
        private readonly CRESession mSession;
        private readonly WorkingSet mWorkingSet;
        private bool mProcessed;

        internal TransactionBatch(CRESession session, long security, WorkingSet workingSet, string appOfOrigin, string description, DateTime batchDate)
        {
            mSession = session;
            mWorkingSet = workingSet;
            Transactions = new DataSet("Batch");
            Transactions.ExtendedProperties["AppOfOrigin"] = appOfOrigin;
            Transactions.ExtendedProperties["Description"] = description;
            Transactions.ExtendedProperties["BatchDate"] = batchDate.ToString("yyyy-MM-dd");
            Transactions.ExtendedProperties["UserName"] = session.UserName;
            Transactions.ExtendedProperties["Security"] = security.ToString();
            DataColumnCollection columns = Transactions.Tables.Add(JctConstants.DataSetTransactionTableName).Columns;
            foreach (string name in new[] { Columns.Job, Columns.Extra, Columns.CostCode, Columns.Category })
                columns.Add(name, typeof(string));
            columns.Add(Columns.TransactionType, typeof(int));
            columns.Add(Columns.TranDate, typeof(DateTime));
            columns.Add(Columns.AccountingDate, typeof(DateTime));
            columns.Add(Columns.Description, typeof(string));
            foreach (string name in new[] { Columns.Amount, Columns.Units, Columns.UnitCost })
                columns.Add(name, typeof(decimal));
            columns.Add("TREF1", typeof(string));
            columns.Add("TREF2", typeof(string));
        }

        public DataSet Transactions { get; private set; }

        public void ProcessTransactions()
        {
            var errors = new StringBuilder();
            DataRowCollection rows = Transactions.Tables[JctConstants.DataSetTransactionTableName].Rows;
            for (int i = 0; i < rows.Count; i++)
                foreach (string name in mRequired)
                    if (rows[i].IsNull(name) || rows[i][name].ToString() == "")
                        errors.AppendLine("Transaction " + (i + 1) + ": " + name + " is required.");
            if (errors.Length > 0)
                throw new InvalidOperationException(errors.ToString().TrimEnd());
            mProcessed = true;
        }

        public void Post()
        {
            if (!mProcessed)
                throw new InvalidOperationException("The transactions have not been processed.");
            var files = mWorkingSet.GetValue(TransactionService.EntityParametersKey) as Hashtable;
            string file = files == null ? null : files[JctConstants.ParamNewJctFile] as string;
            if (string.IsNullOrEmpty(file))
                throw new InvalidOperationException("The working set names no new JCT file.");
            Transactions.WriteXml(Path.Combine(mSession.CompanyDataFolder, file), XmlWriteMode.WriteSchema);
        }

        public void Dispose()
        {
            Transactions.Dispose();
        }
    }
}
