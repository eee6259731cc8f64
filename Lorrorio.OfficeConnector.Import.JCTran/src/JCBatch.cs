/*
 * Builds a job cost transaction batch through a dynamic transaction service and exposes it to COM
 * callers one row at a time, reading current master values over ODBC when a value must be replaced
 * or added to. Initialize creates the batch, its transaction DataTable and an open ODBC
 * connection. A caller then repeats NewTransaction, property sets, ReplaceValue or AddValue, and
 * SaveTransaction for each row, and finishes with CommitTransactions, PostBatch and Dispose. Every
 * property reads or writes the current row in mJCTRow. Master-value queries are built once per
 * hierarchy level and transaction type and then reused from mCommands.
 */
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Runtime.InteropServices;

namespace Lorrorio.OC.Import.JCTran
{
   #region Batch
   /// <summary>
   /// COM callers reach this class only through IJCBatch, because ClassInterfaceType.None generates
   /// no class interface. The fixed Guid and ProgId keep the registration stable across builds.
   /// </summary>
   [ComVisible(true)]
   [ClassInterface(ClassInterfaceType.None)]
   [Guid("A849BD5D-D1DA-4D6C-855B-EC3B87597227")]
   [ProgId("veldeDex.JCBatch")]
   [ComDefaultInterface(typeof(IJCBatch))]
   public class JCBatch : IJCBatch
   {
      #region Constructors
      /// <summary>
      /// Adds the shared folder as an assembly resolve path and enables the assembly resolver.
      /// </summary>
      public JCBatch()
      {
         // The resolve path is added before the resolver is enabled, so the first lookup it
         // handles can already search the shared folder.
         wSageAssemblyResolver.AddResolvePath("tspath://shared");

         wSageAssemblyResolver.Enabled = true;
      }

      ~JCBatch()
      {
         // The resolver is switched off only when the garbage collector finalizes this instance,
         // not when Dispose runs, so it stays enabled after Dispose until collection.
         wSageAssemblyResolver.Enabled = false;
      }
      #endregion
      #region Interface Methods
      /// <summary>
      /// Creates a new JCBatch (TTransactionBatch) 
      /// </summary>
      /// <param name="dataFolder">The folder containing the accounting system.</param>
      /// <param name="userName">The user performing the action.</param>
      /// <param name="appOfOrigin">The application name to be displayed in the batch.</param>
      /// <param name="batchDesc">The description of the batch.</param>
      /// <param name="batchDate">The date to be assigned to the batch.</param>
      [ComVisible(true)]
      public void Initialize(string dataFolder, string userName, string password, string appOfOrigin, string batchDesc, DateTime batchDate)
      {
         Log.Trace("dataFolder", dataFolder,
                       "userName", userName,
                       "password", Str.ObfuscatePassword(password),
                       "appOfOrigin", appOfOrigin,
                       "batchDesc", batchDesc,
                       "batchDate", batchDate);
         #region Create batch and get reference to transaction table.
         // This variable receives the service instance through the out argument below and is
         // needed only until the entity parameters are registered on it.
         dynamic transactionService = null;
         try
         {
            // If batch creation throws, nothing is stored in mTransactionBatch and nothing needs
            // cleaning up, so the exception is only logged and rethrown.
            mTransactionBatch = wTransactionService.CreateTransactionBatch(dataFolder,
                                                                                       userName,
                                                                                       password,
                                                                                       out transactionService,
                                                                                       appOfOrigin,
                                                                                       batchDesc,
                                                                                       batchDate);
            Log.Trace("Completed CreateTransactionBatch(MiscTransactions)");
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw;
         }

         #region Set entity parameter JCT file.
         try
         {
            // The entity parameters give the service two JCT file names, one under the new-file
            // key and one under the current-file key, registered under the service's
            // entity-parameters key.
            Hashtable ent = new Hashtable();
            ent.Add(wJctConstants.ParamNewJctFile, "new.jct");
            ent.Add(wJctConstants.ParamCurrentJctFile, "current.jct");
            transactionService.AddValue(wTransactionService.EntityParametersKey, ent);

            // The transaction table comes from the batch's Transactions DataSet. NewTransaction
            // and SaveTransaction work on this table, so both fail until this line has succeeded.
            mJCTTable = mTransactionBatch.Transactions.Tables[wJctConstants.DataSetTransactionTableName];
            Log.Trace("Completed JCBatch DataTable");
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "dataFolder", dataFolder,
                                     "userName", userName,
                                     "appOfOrigin", appOfOrigin,
                                     "batchDesc", batchDesc,
                                     "batchDate", batchDate);
            // The batch is disposed here because mNeedsDisposal is still false at this point, so a
            // later call to Dispose will not dispose it a second time.
            mTransactionBatch.Dispose();
            throw;
         }
        #endregion

         #endregion
         #region Open connection to data folder
         // The connection is opened last, and mNeedsDisposal is set only after it succeeds. If it
         // throws, the batch stays referenced but is not flagged for disposal.
         mDataConnection = zzOpenODBCConnection(dataFolder, userName, password);
         #endregion

         // This flag is set only after every step above has succeeded. It is the flag Dispose
         // checks before disposing the batch.
         mNeedsDisposal = true;
         // Dropping the local reference leaves the service reachable only through whatever the
         // batch holds.
         transactionService = null;
      }
      #endregion
      #region in Methods
      System.Data.Odbc.OdbcConnection zzOpenODBCConnection(string dataFolder, string userName, string password)
      {
         try
         {
            System.Data.Odbc.OdbcConnection dataConnection;
            // The connection string is built by plain concatenation. A folder, user name or
            // password containing a semicolon would therefore change the meaning of the string.
            dataConnection = new System.Data.Odbc.OdbcConnection("Driver=Timberline Data;" +
                                                                      @"DictionaryMode=1;" +
                                                                      @"MaxColSupport=255;" +
                                                                      @"DBQ=" + dataFolder +
                                                                      @";UID=" + userName +
                                                                      @";PWD=" + password);
            dataConnection.Open();
            return dataConnection;
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "dataFolder", dataFolder,
                                     "userName", userName,
                                     "password", Str.ObfuscatePassword(password));
            throw ex;
         }
      }
      #endregion
      #region Member setters
      // Used by Job
      private void zzSetProperty(DataRow jctRow, string propertyName, string value)
      {
         try
         {
            // DataRow converts the value to the column's type or throws. That error is logged with
            // the column name and the value, then rethrown to the caller. The other three
            // overloads do the same for int, DateTime and double.
            jctRow[propertyName] = value;
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "propertyName", propertyName,
                                     "value", value);
            throw;
         }
      }

      // Used by TransactionType
      private void zzSetProperty(DataRow jctRow, string propertyName, int value)
      {
         try
         {
            jctRow[propertyName] = value;
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "propertyName", propertyName,
                                     "value", value);
            throw;
         }
      }

      // Used by TransactionDate
      private void zzSetProperty(DataRow jctRow, string propertyName, DateTime value)
      {
         try
         {
            jctRow[propertyName] = value;
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "propertyName", propertyName,
                                     "value", value);
            throw;
         }
      }

      // Used by Amount
      private void zzSetProperty(DataRow jctRow, string propertyName, double value)
      {
         try
         {
            jctRow[propertyName] = value;
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "propertyName", propertyName,
                                     "value", value);
            throw;
         }
      }
      #endregion
      #region Public Properties
      /// <summary>
      /// The JCT.JOB field associated with this object.
      /// </summary>
      public string Job
      {
         // Every property dereferences mJCTRow, so calling one before NewTransaction throws a
         // NullReferenceException. A DBNull column reads back as an empty string through ToString.
         get { return mJCTRow[wJctConstants.wJctColumnNames.Job].ToString(); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.Job, value); }
      }

      /// <summary>
      /// The JCT.EXTRA field associated with this object.
      /// </summary>
      public string Extra
      {
         get { return mJCTRow[wJctConstants.wJctColumnNames.Extra].ToString(); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.Extra, value); }
      }

      /// <summary>
      /// The JCT.PHASE field associated with this object.
      /// </summary>
      public string CostCode
      {
         get { return mJCTRow[wJctConstants.wJctColumnNames.CostCode].ToString(); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.CostCode, value); }
      }

      /// <summary>
      /// The JCT.CAT field associated with this object.
      /// </summary>
      public string Category
      {
         get { return mJCTRow[wJctConstants.wJctColumnNames.Category].ToString(); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.Category, value); }
      }

      /// <summary>
      /// The JCT.TTYPE field associated with this object.
      /// </summary>
      public int TransactionType
      {
         get
         {
            // The stored value is compared as text. Only the listed codes map to themselves.
            // Anything else, including an empty DBNull or a value such as "5", reads back as 0.
            // That 0 then feeds every level and type check further down.
            switch (mJCTRow[wJctConstants.wJctColumnNames.TransactionType].ToString())
            {
               case "1": return 1;
               case "2": return 2;
               case "3": return 3;
               case "4": return 4;
               case "17": return 17;
               case "16": return 16;
               case "18": return 18;
               case "19": return 19;
               case "20": return 20;
               case "21": return 21;
               case "22": return 22;
               case "23": return 23;
               case "24": return 24;
               default: return 0;
            }
         }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.TransactionType, value); }
      }

      /// <summary>
      /// The JCT.TRANDATE field associated with this object.
      /// </summary>
      public DateTime TransactionDate
      {
         // Unlike the string properties, this cast throws InvalidCastException if the column is
         // still DBNull. So TransactionDate must be set before it is read. AccountingDate below
         // behaves the same way.
         get { return (DateTime)mJCTRow[wJctConstants.wJctColumnNames.TranDate]; }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.TranDate, value); }
      }

      /// <summary>
      /// The JCT.ACCPGMTH field associated with this object.
      /// </summary>
      public DateTime AccountingDate
      {
         get { return (DateTime)mJCTRow[wJctConstants.wJctColumnNames.AccountingDate]; }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.AccountingDate, value); }
      }

      /// <summary>
      /// The JCT.DESCR field associated with this object.
      /// </summary>
      public string Description
      {
         get { return mJCTRow[wJctConstants.wJctColumnNames.Description].ToString(); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.Description, value); }
      }

      /// <summary>
      /// The JCT.AMOUNT field associated with this object.
      /// </summary>
      public double Amount
      {
         get { return Cast.ToDouble(mJCTRow[wJctConstants.wJctColumnNames.Amount]); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.Amount, value); }
      }

      /// <summary>
      /// The JCT.QUANTITY field associated with this object.
      /// </summary>
      public double Units
      {
         get { return Cast.ToDouble(mJCTRow[wJctConstants.wJctColumnNames.Units]); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.Units, value); }
      }

      /// <summary>
      /// The JCT.UNITCST field associated with this object.
      /// </summary>
      public double UnitCost
      {
         get { return Cast.ToDouble(mJCTRow[wJctConstants.wJctColumnNames.UnitCost]); }
         set { zzSetProperty(mJCTRow, wJctConstants.wJctColumnNames.UnitCost, value); }
      }

      /// <summary>
      /// Reference1 and Reference2 address their columns by literal names rather than through
      /// wJctConstants.
      /// </summary>
      public string Reference1
      {
         get { return mJCTRow["TREF1"].ToString(); }
         set { zzSetProperty(mJCTRow, "TREF1", value); }
      }

      public string Reference2
      {
         get { return mJCTRow["TREF2"].ToString(); }
         set { zzSetProperty(mJCTRow, "TREF2", value); }
      }

      #endregion
      #region Public Interface Methods
      /// <summary>
      /// Creates a new JCT (Transaction) row.
      /// </summary>
      public void NewTransaction()
      {
         try
         {
            // NewRow creates a detached row that has the table's schema but is not yet part of the
            // batch. It replaces the current row, so a row that was never saved is simply dropped.
            mJCTRow = mJCTTable.NewRow();
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw;
         }
      }

      /// <summary>
      /// Saves (adds) the current JCT (Transaction) row to the batch.
      /// </summary>
      public void SaveTransaction()
      {
         try
         {
            // Attaching the row makes it part of the batch that CommitTransactions processes.
            // Saving the same row object twice throws, because it already belongs to the table.
            mJCTTable.Rows.Add(mJCTRow);
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw;
         }
      }

      public void CancelTransaction()
      {
         try
         {
            // CancelEdit affects only the current row object. It does not remove a row that
            // SaveTransaction has already added to the table.
            mJCTRow.CancelEdit();
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw ex;
         }
      }

      /// <summary>
      /// Turns an absolute target into the change to store. Job, Extra, CostCode, Category and
      /// TransactionType must be set first, because the lookup reads them.
      /// </summary>
      public void ReplaceValue(double newValue)
      {
         double existingValue = 0;
         try
         {
            // Example: if the master holds 500 and newValue is 800, the row stores 300. When the
            // type equals PercentComplete, no lookup runs and 800 is stored as it is.
            if (TransactionType != wJctConstants.wTransactionTypes.PercentComplete)
            {
               existingValue = zzGetExistingValue();
            }
            // Whatever delta results, it lands in Units or in Amount, depending on the transaction
            // type.
            zzSetValue(newValue - existingValue);
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "newValue", newValue, "existingValue", existingValue);
            throw ex;
         }
      }

      /// <summary>
      /// The two type cases are handled in reverse of ReplaceValue. Only when the type equals
      /// PercentComplete is the master value read and added: existing 40 plus 10 stores 50. For any
      /// other type, valueToAdd is stored unchanged.
      /// </summary>
      public void AddValue(double valueToAdd)
      {
         double existingValue = 0;
         try
         {
            if (TransactionType == wJctConstants.wTransactionTypes.PercentComplete)
            {
               existingValue = zzGetExistingValue();
            }
            zzSetValue(existingValue + valueToAdd);
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "valueToAdd", valueToAdd, "existingValue", existingValue);
            throw ex;
         }
      }

      private void zzSetValue(double newValue)
      {
         // Only the two production-unit types carry the value in Units. Every other type carries
         // it in Amount. The unused field is explicitly set to 0, so a value left over from an
         // earlier call cannot remain on the row.
         if (TransactionType == wJctConstants.wTransactionTypes.EstimatedProductionUnits
            || TransactionType == wJctConstants.wTransactionTypes.ProductionUnitsInPlace)
         {
            Units = newValue;
            Amount = 0;
         }
         else
         {
            Units = 0;
            Amount = newValue;
         }
      }

      /// <summary>
      /// Picks the most specific level that the row fills in. A non-empty Category selects the
      /// category record, even if CostCode or Extra are empty. Only when Category, CostCode and
      /// Extra are all empty is the job record used.
      /// </summary>
      public double zzGetExistingValue()
      {
         if (Category != "")
         {
            return zzGetJCMCatValue();
         }
         else if (CostCode != "")
         {
            return zzGetJCMCCValue();
         }
         else if (Extra != "")
         {
            return zzGetJCMExtValue();
         }
         else
         {
            return zzGetJCMJobValue();
         }
      }

      private double zzGetJCMCatValue()
      {
         OdbcDataReader rdr = null;
         try
         {
            // The cached command is shared across rows, so all four parameters are reassigned on
            // every call before it executes.
            OdbcCommand cmd = zzJCMCatCmd();
            cmd.Parameters["Job"].Value = Job;
            cmd.Parameters["Extra"].Value = Extra;
            cmd.Parameters["CostCode"].Value = CostCode;
            cmd.Parameters["Category"].Value = Category;
            // OdbcCommand binds parameters by position against the ? markers. The values therefore
            // reach SQL in the order they were added in zzJCMCatCmd, not by their names.
            rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
               // Only the first matching row is read. Any further matches are ignored.
               return Cast.ToDouble(rdr["Value"]);
            }
            else
            {
               // A missing master record counts as an existing value of 0. In that case
               // ReplaceValue stores the full new value.
               return 0;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw ex;
         }
         finally
         {
            // The reader is closed in finally, whether the read succeeded or threw, so the shared
            // connection is free for the next command.
            zzFreeReader(ref rdr);
         }
      }

      private OdbcCommand zzJCMCatCmd()
      {
         string commandKey = "";
         string fieldName = "";
         string sql = "";

         try
         {
            // The cache key is a level letter followed by the type number. For example, type 3 at
            // category level gives "C3". Each level/type pair is therefore prepared once and
            // reused.
            commandKey = "C" + TransactionType.ToString();
            if (mCommands.ContainsKey(commandKey))
            {
               return mCommands[commandKey];
            }
            else
            {
               fieldName = "";
               if (TransactionType == wJctConstants.wTransactionTypes.PercentComplete)
               {
                  fieldName = "CPCTCP";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet1)
               {
                  fieldName = "CFAMT1";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet2)
               {
                  fieldName = "CFAMT2";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet3)
               {
                  fieldName = "CFAMT3";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet4)
               {
                  fieldName = "CFAMT4";
               }
               else
               {
                  // A type with no column at this level throws before anything is cached. The same
                  // type will therefore throw again on its next use.
                  throw new Exception("Transaction type " + TransactionType.ToString() + " is not valid at the category level.");
               }
               // The selected column varies by type, and it is aliased as Value so every level's
               // reader is read the same way.
               sql = "SELECT " + fieldName + " AS Value FROM MASTER_JCM_RECORD_4 WHERE CJOB=? AND CEXTRA=? AND CPHASE=? AND CAT=?";
               OdbcCommand cmd = new OdbcCommand(sql, mDataConnection);
               // The sizes 12, 10, 20 and 3 fix the parameter lengths that the driver sends for
               // job, extra, cost code and category.
               cmd.Parameters.Add("Job", OdbcType.VarChar, 12);
               cmd.Parameters.Add("Extra", OdbcType.VarChar, 10);
               cmd.Parameters.Add("CostCode", OdbcType.VarChar, 20);
               cmd.Parameters.Add("Category", OdbcType.VarChar, 3);
               // The command stays bound to mDataConnection. It is reused for as long as this
               // instance keeps that connection.
               mCommands.Add(commandKey, cmd);
               return cmd;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "commandKey", commandKey,
                                     "fieldName", fieldName,
                                     "sql", sql);
            throw ex;
         }
      }

      private double zzGetJCMCCValue()
      {
         OdbcDataReader rdr = null;
         try
         {
            // This follows the same pattern as the category level: the cached command is looked
            // up, all three parameters are reassigned, and the first row is read, with 0 returned
            // when no record matches.
            OdbcCommand cmd = zzJCMCCCmd();
            cmd.Parameters["Job"].Value = Job;
            cmd.Parameters["Extra"].Value = Extra;
            cmd.Parameters["CostCode"].Value = CostCode;
            rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
               return Cast.ToDouble(rdr["Value"]);
            }
            else
            {
               return 0;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw ex;
         }
         finally
         {
            zzFreeReader(ref rdr);
         }
      }

      private OdbcCommand zzJCMCCCmd()
      {
         string commandKey = "";
         string fieldName = "";
         string sql = "";
         try
         {
            // The prefix "P" keeps these entries apart from the "C", "E" and "J" entries, which
            // can share the same type number.
            commandKey = "P" + TransactionType.ToString();
            if (mCommands.ContainsKey(commandKey))
            {
               return mCommands[commandKey];
            }
            else
            {
               fieldName = "";
               // The cost-code level accepts more types than any other level: both production-unit
               // types, percent complete, scheduled value and six worksheet columns.
               if (TransactionType == wJctConstants.wTransactionTypes.EstimatedProductionUnits)
               {
                  fieldName = "POPU";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.ProductionUnitsInPlace)
               {
                  fieldName = "PPUIPLC";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.PercentComplete)
               {
                  fieldName = "PPCTCP";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.ScheduledValue)
               {
                  fieldName = "POSV";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet1)
               {
                  fieldName = "PFAMT1";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet2)
               {
                  fieldName = "PFAMT2";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet3)
               {
                  fieldName = "PFAMT3";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet4)
               {
                  fieldName = "PFAMT4";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet5)
               {
                  fieldName = "PFAMT5";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet6)
               {
                  fieldName = "PFAMT6";
               }
               else
               {
                  throw new Exception("Transaction type " + TransactionType.ToString() + " is not valid at the cost code level.");
               }
               // The three ? markers match the three parameters added below, in the same order.
               sql = "SELECT " + fieldName + " AS Value FROM MASTER_JCM_RECORD_3 WHERE PJOB=? AND PEXTRA=? AND PHASE=?";
               OdbcCommand cmd = new OdbcCommand(sql, mDataConnection);
               cmd.Parameters.Add("Job", OdbcType.VarChar, 12);
               cmd.Parameters.Add("Extra", OdbcType.VarChar, 10);
               cmd.Parameters.Add("CostCode", OdbcType.VarChar, 20);
               mCommands.Add(commandKey, cmd);
               return cmd;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "commandKey", commandKey,
                                     "fieldName", fieldName,
                                     "sql", sql);
            throw ex;
         }
      }

      private double zzGetJCMExtValue()
      {
         OdbcDataReader rdr = null;
         try
         {
            // Only job and extra identify a record at this level. CostCode and Category are
            // ignored even if they are set.
            OdbcCommand cmd = zzJCMExtCmd();
            cmd.Parameters["Job"].Value = Job;
            cmd.Parameters["Extra"].Value = Extra;
            rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
               return Cast.ToDouble(rdr["Value"]);
            }
            else
            {
               return 0;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw ex;
         }
         finally
         {
            zzFreeReader(ref rdr);
         }
      }

      private OdbcCommand zzJCMExtCmd()
      {
         string commandKey = "";
         string fieldName = "";
         string sql = "";
         try
         {
            // Prefix "E" marks extra-level commands in the shared cache.
            commandKey = "E" + TransactionType.ToString();
            if (mCommands.ContainsKey(commandKey))
            {
               return mCommands[commandKey];
            }
            else
            {
               fieldName = "";
               if (TransactionType == wJctConstants.wTransactionTypes.PercentComplete)
               {
                  fieldName = "XPCTCP";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.ScheduledValue)
               {
                  fieldName = "XOCNT";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet1)
               {
                  fieldName = "XXFAM1";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet2)
               {
                  fieldName = "XXFAM2";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet3)
               {
                  fieldName = "XXFAM3";
               }
               else
               {
                  throw new Exception("Transaction type " + TransactionType.ToString() + " is not valid at the extra level.");
               }
               // This level accepts five types: percent complete, scheduled value and the first
               // three worksheet columns.
               sql = "SELECT " + fieldName + " AS Value FROM MASTER_JCM_RECORD_2 WHERE XJOB=? AND EXTRA=?";
               OdbcCommand cmd = new OdbcCommand(sql, mDataConnection);
               cmd.Parameters.Add("Job", OdbcType.VarChar, 12);
               cmd.Parameters.Add("Extra", OdbcType.VarChar, 10);
               mCommands.Add(commandKey, cmd);
               return cmd;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "commandKey", commandKey,
                                     "fieldName", fieldName,
                                     "sql", sql);
            throw ex;
         }
      }

      private double zzGetJCMJobValue()
      {
         OdbcDataReader rdr = null;
         try
         {
            // This is the fallback level, reached when Category, CostCode and Extra are all empty.
            OdbcCommand cmd = zzJCMJobCmd();
            cmd.Parameters["Job"].Value = Job;
            rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
               return Cast.ToDouble(rdr["Value"]);
            }
            else
            {
               return 0;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw ex;
         }
         finally
         {
            zzFreeReader(ref rdr);
         }
      }

      private OdbcCommand zzJCMJobCmd()
      {
         string commandKey = "";
         string fieldName = "";
         string sql = "";
         try
         {
            // Prefix "J" marks job-level commands in the shared cache.
            commandKey = "J" + TransactionType.ToString();
            if (mCommands.ContainsKey(commandKey))
            {
               return mCommands[commandKey];
            }
            else
            {
               fieldName = "";
               if (TransactionType == wJctConstants.wTransactionTypes.PercentComplete)
               {
                  fieldName = "JPCTCP";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.ScheduledValue)
               {
                  fieldName = "JOCNT";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet1)
               {
                  fieldName = "JJFAM1";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet2)
               {
                  fieldName = "JJFAM2";
               }
               else if (TransactionType == wJctConstants.wTransactionTypes.MiscWorksheet3)
               {
                  fieldName = "JJFAM3";
               }
               else
               {
                  throw new Exception("Transaction type " + TransactionType.ToString() + " is not valid at the job level.");
               }
               // The left outer join keeps the job row even when the second job table has no
               // match. The field can then come from either table, and a missing second row yields
               // a null value rather than no row.
               sql = "SELECT " + fieldName + " AS Value FROM MASTER_JCM_RECORD_1_1 JOB1 LEFT OUTER JOIN MASTER_JCM_RECORD_1_2 JOB2 ON JOB1.JOB=JOB2.JOB WHERE JOB1.JOB=?";
               OdbcCommand cmd = new OdbcCommand(sql, mDataConnection);
               cmd.Parameters.Add("Job", OdbcType.VarChar, 12);
               mCommands.Add(commandKey, cmd);
               return cmd;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex, "commandKey", commandKey,
                                     "fieldName", fieldName,
                                     "sql", sql);
            throw ex;
         }
      }

      /// <summary>
      /// Processes the transactions stored in the batch, in preparation of posting.
      /// </summary>
      public void CommitTransactions()
      {
         try
         {
            Log.Trace("mCurrentBatch.ProcessTransactions()");
            // This processes every row added to the batch table so far, so every SaveTransaction
            // call has to come before it.
            mTransactionBatch.ProcessTransactions();
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw;
         }
      }

      /// <summary>
      /// Posts the batch.
      /// </summary>
      public void PostBatch()
      {
         try
         {
            Log.Trace("mCurrentBatch.Post()");
            // Posting is a separate call made after CommitTransactions. This method does not call
            // ProcessTransactions itself.
            mTransactionBatch.Post();
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw;
         }
      }

      /// <summary>
      /// Disposes the batch.
      /// </summary>
      public void Dispose()
      {
         #region mCurrentBatch.Dispose()
         try
         {
            // mNeedsDisposal keeps the batch from being disposed twice. It covers a repeated
            // Dispose call, and a failure during Initialize after which the batch was already
            // disposed.
            if (mTransactionBatch != null
               && mNeedsDisposal == true)
            {
               Log.Trace("mCurrentBatch.Dispose()");
               mTransactionBatch.Dispose();
               mNeedsDisposal = false;
            }
            // The connection is closed only if it is not already closed. It is then released, so a
            // second Dispose call skips this block.
            if (mDataConnection != null)
            {
               if (mDataConnection.State != ConnectionState.Closed)
               {
                  mDataConnection.Close();
               }
               mDataConnection = null;
            }
         }
         catch (Exception ex)
         {
            Log.Exception(ex);
            throw;
         }
         finally
         {
            // These references are cleared even if disposing or closing threw. Any property or
            // transaction call after Dispose will therefore fail on a null reference.
            mJCTRow = null;
            mJCTTable = null;
            mTransactionBatch = null;
         }
         #endregion
      }
      #endregion
      #region Private Methods
      // Used when needs to clean up the IDataReader/OdbcReader so the connection can be reused.
      private void zzFreeReader(ref OdbcDataReader readerToFree)
      {
         try
         {
            // The reference is passed by ref, so nulling it here also clears the caller's
            // variable.
            if (readerToFree != null)
            {
               if (!readerToFree.IsClosed)
               {
                  readerToFree.Close();
               }
               readerToFree = null;
            }
         }
         catch (Exception ex)
         {
            // Errors while closing are logged and then swallowed. This lets the finally blocks
            // that call this method return the lookup result or rethrow the original exception
            // unchanged.
            Log.Exception(ex);
         }
      }
      #endregion
      #region Private Variables
      /// <summary>
      /// This is true only between a successful Initialize and the first Dispose.
      /// </summary>
      private bool mNeedsDisposal = false;
      /// <summary>
      /// Holds the batch's transaction table, which Initialize fetches from the batch's DataSet.
      /// New rows are created from it and saved into it.
      /// </summary>
      private System.Data.DataTable mJCTTable;
      /// <summary>
      /// Holds the row currently being filled. NewTransaction replaces it, and every property reads
      /// and writes it.
      /// </summary>
      private System.Data.DataRow mJCTRow;
      /// <summary>
      /// The batch is typed dynamic, so its ProcessTransactions, Post and Dispose members are
      /// resolved at run time.
      /// </summary>
      private dynamic mTransactionBatch;
      private OdbcConnection mDataConnection;
      /// <summary>
      /// Maps keys such as "C3" or "J3" to prepared commands on mDataConnection. Entries are added
      /// but never removed.
      /// </summary>
      private Dictionary<string, OdbcCommand> mCommands = new Dictionary<string, OdbcCommand>();
      #endregion
   }
   #endregion
}
