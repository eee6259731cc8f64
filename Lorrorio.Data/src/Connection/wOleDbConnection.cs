using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;

using Lorrorio.Core;
using Lorrorio.Core.Data;
using Lorrorio.Core.Utility;

namespace Lorrorio.Data.Connection
{
    /// <summary>
    /// OLE DB form of AdoConnectionAbstraction. Every int "dataType" here is an OleDbType value,
    /// the same number as the OLE DB DBTYPE.
    /// </summary>
    public class wOleDbConnection : AdoConnectionAbstraction
    {
        /// <summary>
        /// mConnection always starts as an OleDbConnection, which CastedConnection relies on.
        /// </summary>
        public wOleDbConnection()
        {
            mConnection = new OleDbConnection();
        }

        ~wOleDbConnection()
        {
            Dispose(false);
        }

        private OleDbConnection CastedConnection { get { return (OleDbConnection)mConnection; } }

        #region Core Methods

        /// <summary>
        /// Returns a separate connection that the caller owns and must dispose; mConnection is left
        /// unchanged.
        /// </summary>
        public override DbConnection CreateDbConnection(string connectionSring)
        {
            return new OleDbConnection(connectionSring);
        }

        protected override DbDataAdapter CreateDataAdapter(string sql)
        {
            return new OleDbDataAdapter(sql, CastedConnection);
        }

        public override object CreateDbCommand()
        {
            OleDbCommand command = new OleDbCommand();
            command.Connection = CastedConnection;
            return command;
        }

        public override object CreateDbCommand(string commandText)
        {
            return new OleDbCommand(commandText, CastedConnection);
        }

        public override DbParameter CreateParameter()
        {
            return new OleDbParameter();
        }

        #endregion

        #region Command/Parameter Methods

        /// add parameter and specify parameter type
        public override void AddCommandParameter(object command, string paramName, int dataType, int size)
        {
            ((OleDbCommand)command).Parameters.Add(paramName, (OleDbType)dataType, size);
        }

        /// <summary>
        /// ProviderType must hold an OleDbType value. A MySqlDbType number would be read here by
        /// number.
        /// </summary>
        internal override void SetCommandParameterType(DbParameter parameter, DbDataType paramType)
        {
            ((OleDbParameter)parameter).OleDbType = (OleDbType)paramType.ProviderType;
        }

        #endregion

        #region items defined in ADODBAbstraction

        protected override int GetParameterType(object command, int paramIndex)
        {
            return (int)((OleDbCommand)command).Parameters[paramIndex].OleDbType;
        }

        protected override void SetCommandParameterValue(object command, int paramIndex, object value)
        {
            ((OleDbCommand)command).Parameters[paramIndex].Value = value;
        }

        #endregion

        #region Type tests

        /// <summary>
        /// Unlike the MySQL side, one-byte integers (TinyInt, UnsignedTinyInt) count as integers
        /// here.
        /// </summary>
        public override bool IsIntegerType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            return t == OleDbType.SmallInt
                || t == OleDbType.Integer
                || t == OleDbType.TinyInt
                || t == OleDbType.UnsignedTinyInt
                || t == OleDbType.BigInt
                || t == OleDbType.UnsignedSmallInt
                || t == OleDbType.UnsignedInt
                || t == OleDbType.UnsignedBigInt;
        }

        /// <summary>
        /// Currency counts as numeric as well as in IsCurrencyType. Every other case falls back to
        /// the integer test.
        /// </summary>
        public override bool IsNumericType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            switch (t)
            {
                case OleDbType.Double:
                case OleDbType.Single:
                case OleDbType.Currency:
                case OleDbType.Decimal:
                case OleDbType.Numeric:
                case OleDbType.VarNumeric:
                    return true;
                default:
                    return IsIntegerType(dataType);
            }
        }

        public override bool IsBooleanType(int dataType)
        {
            return dataType == (int)OleDbType.Boolean;
        }

        public override bool IsTextType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            // Narrow and wide types, long variants included, all count as text. IsLongVarChar and
            // IsLongVarWChar tell the long ones apart.
            return t == OleDbType.Char
                || t == OleDbType.WChar
                || t == OleDbType.VarChar
                || t == OleDbType.VarWChar
                || t == OleDbType.LongVarWChar
                || t == OleDbType.LongVarChar;
        }

        public override bool IsDateTimeType(int type)
        {
            // There is no separate DateTime test. OleDbType.Date carries date and time and is
            // matched through IsDateType, and Filetime counts as a timestamp.
            return IsDateType(type) || IsTimeType(type) || IsTimeStampType(type);
        }

        public override bool IsDateType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            return t == OleDbType.Date
                || t == OleDbType.DBDate;
        }

        public override bool IsTimeType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            return t == OleDbType.DBTime;
        }

        public override bool IsTimeStampType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            return t == OleDbType.Filetime
                || t == OleDbType.DBTimeStamp;
        }

        public override bool IsCurrencyType(int dataType)
        {
            int t = (int)dataType;
            return t == (int)OleDbType.Currency;
        }

        public override bool IsSingleType(int dataType)
        {
            int t = (int)dataType;
            return t == (int)OleDbType.Single;
        }

        public override bool IsWCharType(int dataType)
        {
            int t = (int)dataType;
            return t == (int)OleDbType.WChar;
        }

        public override bool IsGuidType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            return t == OleDbType.Guid;
        }

        /// <summary>
        /// COM interface types (IDispatch, IUnknown) are grouped with binary data.
        /// </summary>
        public override bool IsBlobbyType(int dataType)
        {
            OleDbType t = (OleDbType)dataType;

            switch (t)
            {
                case OleDbType.IDispatch:
                case OleDbType.IUnknown:
                case OleDbType.Binary:
                case OleDbType.VarBinary:
                case OleDbType.LongVarBinary:
                    return true;
            }

            return false;
        }

        public override bool IsLongVarChar(int dataType)
        {
            return dataType == (int)OleDbType.LongVarChar;
        }

        public override bool IsLongVarWChar(int dataType)
        {
            return dataType == (int)OleDbType.LongVarWChar;
        }

        #endregion

        #region Type Data

        public override int VarCharType { get { return (int)OleDbType.VarChar; } }
        public override int BooleanType { get { return (int)OleDbType.Boolean; } }
        public override int IntegerType { get { return (int)OleDbType.Integer; } }

        #endregion

        #region typeNames

        public override string GetDescription(int dataType)
        {
            OleDbType t = (OleDbType)dataType;
            return t.ToString();
        }

        #endregion

        #region GetSchema

        /// <summary>
        /// Get a DataTable of schema and data definitions for a database table
        /// The db connection should already be opened by the caller
        /// You must dispose of the dataTable yourself - it is not returned to any pool
        /// </summary>
        /// <param name="catalogName">Name of the database catalog</param>
        /// <param name="schemaName">Name of the database schema</param>
        /// <param name="tableName">Name of the table for which to retrieve schema information</param>
        /// <returns>DataTable</returns>
        public override DataTable GetColumnsSchema(string catalogName, string schemaName, string tableName)
        {
            // From the OLE DB columns schema, DATA_TYPE already holds the DBTYPE number, so no
            // name-to-type conversion is needed as on MySQL.
            DataTable dataTable = base.GetColumnsSchema(catalogName, schemaName, tableName);

            SetIsLongFromAdoFlags(dataTable);

            return dataTable;
        }

        /// <summary>
        /// Get a DataTable of schema and data definitions for a database schema item.
        /// The database connection should already be opened and closed by the caller.
        /// You must dispose of the dataTable yourself - it is not returned to any pool
        /// </summary>
        /// <param name="schemaType">The schema item (Collection)</param>
        /// <param name="restrictionValues">String array of restriction values</param>
        /// <returns>DataTable</returns>
        protected override DataTable GetSchema(string schemaType, string[] restrictionValues = null)
        {
            return CastedConnection.GetOleDbSchemaTable(CnvSchemaItemTypeToGuid(schemaType), restrictionValues);
        }

        /// <summary>
        /// Only these five names are supported. Anything else throws ArgumentException, including
        /// names the MySQL form passes through.
        /// </summary>
        private Guid CnvSchemaItemTypeToGuid(string schemaType)
        {
            switch (schemaType)
            {
                case "Tables":
                    return OleDbSchemaGuid.Tables;
                case "Columns":
                    return OleDbSchemaGuid.Columns;
                case "Indexes":
                    return OleDbSchemaGuid.Indexes;
                case "PrimaryKeys":
                    return OleDbSchemaGuid.Primary_Keys;
                case "ForeignKeys":
                    return OleDbSchemaGuid.Foreign_Keys;
                default:
                    throw new ArgumentException("Schema item type " + Convert.ToString(schemaType) + " is not supported", "schemaType");
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Returns an already open connection. The caller owns it and must close and dispose it.
        /// </summary>
        public static OleDbConnection GetConnection(string connectionString)
        {
            OleDbConnection conn = new OleDbConnection(connectionString);
            conn.Open();
            return conn;
        }
        /// <summary>
        /// The command is not disposed here. The caller owns it, and the connection must be open
        /// before it runs.
        /// </summary>
        public static OleDbCommand GetCommand(OleDbConnection connection, string description, string sql, bool traceSQL = true)
        {
            TraceSQL(description, sql, traceSQL);
            OleDbCommand cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        /// <summary>
        /// The cast is an unboxing cast, so T must be the exact boxed type: a boxed int cannot be
        /// read as long. An empty result (null) fails for value types, and DBNull fails unless T is
        /// object.
        /// </summary>
        public static T ExecuteScalar<T>(OleDbConnection connection, string description, string sql, bool traceSQL = true)
        {
            using (OleDbCommand cmd = GetCommand(connection, description, sql, traceSQL))
            {
                // throw; keeps the original stack trace for the caller.
                try
                {
                    return (T)cmd.ExecuteScalar();
                }
                catch (Exception)
                {
                    // Let the caller deal with the exception (e.g. create db if table doesn't exist instead of creating a more generic exception)
                    throw;  // Don't squash the exception
                }
            }
        }

        /// <summary>
        /// <remarks>The caller is responsible for keeping track of the connection state 
        /// and dealing with disconnecting any abnormally terminated connect.  Failure to do so,
        /// of course, will at best keep connections from being re-used and at worst cause client
        /// apps to crash when unhandled SqlExceptions causes the process to terminate. </remarks>
        /// </summary>
        public static OleDbDataReader GetDataReader(OleDbConnection connection, string description, string sql, bool traceSQL = true)
        {
            // The caller must close the returned reader.
            using (OleDbCommand cmd = GetCommand(connection, description, sql, traceSQL))
            {
                return cmd.ExecuteReader();
            }
        }

        public static DataSet GetDataSet(OleDbConnection connection, string description, string sql, string tableName, bool traceSQL = true)
        {
            TraceSQL(description, sql, traceSQL);

            DataSet ds = new DataSet();
            // Fill opens the connection if it is closed and closes it again afterwards. The rows
            // go into a DataTable named tableName.
            using (OleDbDataAdapter da = new OleDbDataAdapter(sql, connection))
            {
                da.Fill(ds, tableName);
            }

            return ds;
        }

        /// <summary>
        /// Note the parameter order, which differs from the other helpers: sql comes before
        /// description, and description may be omitted.
        /// </summary>
        public static DataTable GetDataTable(OleDbConnection connection, string sql, string description = "", bool traceSQL = true)
        {
            TraceSQL(description, sql, traceSQL);

            DataTable dt = new DataTable();
            using (OleDbDataAdapter da = new OleDbDataAdapter(sql, connection))
            {
                da.Fill(dt);
            }

            return dt;
        }

        /// <summary>
        /// Only rows whose state matches dataRowState are sent; flags may be combined, e.g. Added |
        /// Modified. GetChanges returns null when no row matches, which counts as OK.
        /// </summary>
        public static ReturnCode UpdateDatabase(OleDbConnection connection, string description, DataSet dataSet, string sql, string tableName, DataRowState dataRowState, bool traceSQL = true)
        {
            TraceSQL(description, sql, traceSQL);

            DataSet dsCopyWithOnlyChanges = dataSet.GetChanges(dataRowState);
            if (dsCopyWithOnlyChanges == null)
            {
                Log.Trace("DataSet returned no changes to save.");
                return ReturnCode.OK;
            }
            // Rows with errors are checked on the copy, and nothing is sent if any exist.
            if (dsCopyWithOnlyChanges.HasErrors)
            {
                Log.Trace("DataSet changes not saved because HasErrors returned true");
                return ReturnCode.Error;
            }

            using (OleDbDataAdapter da = new OleDbDataAdapter(sql, connection))
            {
                // The builder generates INSERT, UPDATE and DELETE from the select in sql, so it
                // must stay alive through Update. Updates and deletes need that select to return a
                // key or unique column.
                using (OleDbCommandBuilder addCommands = new OleDbCommandBuilder(da))
                {
                    try
                    {
                        // Update runs on the copy. Only rows of tableName in dataSet whose state
                        // matches dataRowState are then settled; all other pending rows stay pending.
                        da.Update(dsCopyWithOnlyChanges, tableName);
                        AcceptChangesInState(dataSet.Tables[tableName], dataRowState);
                        return ReturnCode.OK;
                    }
                    catch (Exception e)
                    {
                        // Restore the original data to allow editing attempt to fix the problem
                        dataSet.RejectChanges();
                        Log.Exception(e, "description", description, "tableName", tableName, "dataRowState", Convert.ToString(dataRowState));
                        throw;// Don't squash the exception by returning an ERROR return code
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as the DataSet overload. table must not be null, and its TableName is used
        /// only in the log entry.
        /// </summary>
        public static ReturnCode UpdateDatabase(OleDbConnection connection, string description, DataTable table, string sql, DataRowState dataRowState, bool traceSQL = true)
        {
            TraceSQL(description, sql, traceSQL);

            DataTable dtCopyWithOnlyChanges = table.GetChanges(dataRowState);
            if (dtCopyWithOnlyChanges == null)
            {
                Log.Trace("DataSet returned no changes to save.");
                return ReturnCode.OK;
            }
            if (dtCopyWithOnlyChanges.HasErrors)
            {
                Log.Trace("DataSet changes not saved because HasErrors returned true");
                return ReturnCode.Error;
            }

            using (OleDbDataAdapter da = new OleDbDataAdapter(sql, connection))
            {
                using (OleDbCommandBuilder addCommands = new OleDbCommandBuilder(da))
                {
                    try
                    {
                        da.Update(dtCopyWithOnlyChanges);
                        // Settles only the pending rows in table whose state matches dataRowState.
                        AcceptChangesInState(table, dataRowState);
                        return ReturnCode.OK;
                    }
                    catch (Exception e)
                    {
                        // Restore the original data to allow editing attempt to fix the problem
                        table.RejectChanges();
                        Log.Exception(e, "description", description, "TableName", table.TableName, "dataRowState", Convert.ToString(dataRowState));
                        throw;  // Don't squash the exception
                    }
                }
            }
        }

        private static void AcceptChangesInState(DataTable table, DataRowState dataRowState)
        {
            foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => (r.RowState & dataRowState) != 0).ToArray())
            {
                row.AcceptChanges();
            }
        }

        /// <summary>
        /// Returns the number of rows affected, or -1 for statements that report no count.
        /// </summary>
        public static int ExecuteNonQuery(OleDbConnection connection, string description, string sql, bool traceSQL = true)
        {
            using (OleDbCommand cmd = GetCommand(connection, description, sql, traceSQL))
            {
                try
                {
                    return cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // Let the caller deal with the exception (e.g. create db if table doesn't exist instead of creating a more generic exception)
                    throw;  // Don't squash the exception
                }
            }
        }

        #endregion

    }
}
