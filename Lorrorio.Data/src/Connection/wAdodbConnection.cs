/*
 * Wraps one ADO COM connection behind the DbConnectionAbstraction members, so callers hold plain
 * objects that are really ADODB commands and recordsets. The connection string is set first, Open
 * then opens mConnection, and every command made by CreateCommand is bound to that same
 * connection. Recordsets come back from Execute, GetDT or OpenSchema and are read forward only:
 * Read and HasRows just test EOF, while GetValue and GetValues take a row and move to the next.
 * CnvRStoDT copies a whole recordset into a DataTable of object columns, and the type tests sort
 * ADO DataTypeEnum codes into the abstract type families.
 */
using System;
using System.Data;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using System.Reflection;
using ADODB;
using System.Diagnostics;
using System.Data.OleDb;

namespace Lorrorio.Data.Connection
{
    /// <summary>
    ///  Microsoft.Jet.OLEDB.4.0 (for MS Access)
    ///Excel 8.0
    ///SQLOLEDB (for MS SQL Server)
    ///MSDAORA (for Oracle)
    ///DB2OLEDB (for IBM DB2)
    /// </summary>

    public class wAdodbConnection : DbConnectionAbstraction
    {
        // 514 = ADODB.Connection - HEX; new of the interop type creates the same coclass
        private ADODB.Connection mConnection = new ADODB.Connection();
        #region Interface implementations	

        /// <summary>
        /// Only the disposing path does work. The password is cleared, an open connection is closed
        /// and mConnection is set to null, so any later member that touches mConnection (State,
        /// Close, new commands) throws a NullReferenceException instead of reaching ADO.
        /// </summary>
        protected override void Dispose(bool bDispose)
        {
            if (bDispose)
            {
                this.Password = null;
                // Close is called only when the state is open, because ADO raises an error when
                // asked to close a connection that is not open.
                if (mConnection.State == (int)ADODB.ObjectStateEnum.adStateOpen)
                    mConnection.Close();
                mConnection = null;
            }
        }

        /// <summary>
        /// Callers get the live ADODB.Connection object itself, so whatever they change on it is
        /// seen by every command this object creates.
        /// </summary>
        public override Object ActiveConnection { get { return mConnection; } }

        public override string Database { get; protected set; }
        public override string UserName { get; protected set; }
        public override string Password { get; protected set; }
        public override Object AdditionalInformation { get; protected set; }

        /// <summary>
        /// ADO State is a bit mask, but this test needs it to equal the open value exactly, so an
        /// open connection that is also executing or fetching reports false.
        /// </summary>
        public override bool IsConnected { get { return mConnection.State == (int)ObjectStateEnum.adStateOpen ? true : false; } }
        /// <summary>
        /// Write-only here. The stored string is read back through mConnection.ConnectionString, as
        /// ExtractDBNameFromConnection does, and it must be set before Open.
        /// </summary>
        public override string ConnectionString { set { mConnection.ConnectionString = value; } }
        public override int ActiveConnectionState { get { return mConnection.State; } }


        //
        // datatypes
        //
		#region DataTypes

        public override bool IsIntegerType(int dataType)
        {
            // Signed and unsigned widths from tiny to big all count as integer. Any other code,
            // including one DataTypeEnum does not name, falls through to false.
            DataTypeEnum t = (DataTypeEnum)dataType;
            switch (t) {
                case DataTypeEnum.adSmallInt:
                case DataTypeEnum.adInteger:
                case DataTypeEnum.adTinyInt:
                case DataTypeEnum.adUnsignedTinyInt:
                case DataTypeEnum.adUnsignedSmallInt:
                case DataTypeEnum.adUnsignedInt:
                case DataTypeEnum.adBigInt:
                case DataTypeEnum.adUnsignedBigInt:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decimal and floating kinds match here, and every other code is passed on to
        /// IsIntegerType. So adInteger is numeric through the default branch, while adBoolean is
        /// not numeric at all.
        /// </summary>
        public override bool IsNumericType(int dataType)
        {
            DataTypeEnum t = (DataTypeEnum)dataType;
            switch (t) {
                case DataTypeEnum.adNumeric:
                case DataTypeEnum.adCurrency:
                case DataTypeEnum.adVarNumeric:
                case DataTypeEnum.adDouble:
                case DataTypeEnum.adDecimal:
                case DataTypeEnum.adSingle:
                    return true;
                default:
                    return IsIntegerType(dataType);
            }
        }

        public override bool IsTextType(int dataType)
        {
            // Fixed, variable and long forms of both narrow and wide characters count as text.
            // adBSTR is not in the list, so it yields false.
            DataTypeEnum t = (DataTypeEnum)dataType;
            switch (t) {
                case DataTypeEnum.adChar:
                case DataTypeEnum.adVarChar:
                case DataTypeEnum.adWChar:
                case DataTypeEnum.adVarWChar:
                case DataTypeEnum.adLongVarChar:
                case DataTypeEnum.adLongVarWChar:
                    return true;
                default:
                    return false;
            }
        }

        public override bool IsDateTimeType(int dataType)
        {
            // True when any of the three narrower tests matches, e.g. adDBDate through IsDateType
            // or adDBTimeStamp through IsTimeStampType.
            return IsDateType(dataType) || IsTimeType(dataType) || IsTimeStampType(dataType);
        }
        public override bool IsDateType(int dataType)
        {
            DataTypeEnum t = (DataTypeEnum)dataType;
            switch (t) {
                case DataTypeEnum.adDate:
                case DataTypeEnum.adDBDate:
                    return true;
                default:
                    return false;
            }
        }
        public override bool IsTimeType(  int dataType)
        {
            // adDBTime
            if (dataType == 134) return true;
            // The raw code is compared without a cast, so only that single value counts as a time
            // type.
            return false;
        }
        public override bool IsTimeStampType(int dataType)
        {
            // adFileTime is grouped with adDBTimeStamp, so both count as timestamps and neither
            // counts as a plain date.
            DataTypeEnum t = (DataTypeEnum)dataType;
            switch (t) {
                case DataTypeEnum.adFileTime:
                case DataTypeEnum.adDBTimeStamp:
                    return true;
                default:
                    return false;
            }
        }
       
        public override bool IsBooleanType(int dataType)
        {
            if (dataType == (int)DataTypeEnum.adBoolean) return true;
            return false;
        }
        public override bool IsCurrencyType(int dataType)
        {
            // adCurrency is also accepted by IsNumericType, so a currency column passes both
            // tests.
            if (dataType == (int)DataTypeEnum.adCurrency) return true;
            return false;
        }
        public override bool IsSingleType(int dataType)
        {
            // adSingle is numeric as well; this test picks it out from adDouble.
            if (dataType == (int)DataTypeEnum.adSingle) return true;
            return false;
        }

        public override bool IsWCharType(int dataType)
        {
            if (dataType == (int)DataTypeEnum.adWChar) return true;
            return false;
        }

        public override bool IsGuidType(int dataType)
        {
            if (dataType == (int)ADODB.DataTypeEnum.adGUID) return true;
            return false;
        }
        public override bool IsBlobbyType(int dataType)
        {
            // Binary data and COM interface pointers (adIDispatch, adIUnknown) count as blob-like.
            // Long text codes are not in this list; IsLongVarChar and IsLongVarWChar test for
            // them.
            DataTypeEnum t = (DataTypeEnum)dataType;
            switch (t) {
                case DataTypeEnum.adBinary:
                case DataTypeEnum.adIDispatch:
                case DataTypeEnum.adIUnknown:
                case DataTypeEnum.adVarBinary:
                case DataTypeEnum.adLongVarBinary:
                    return true;
                default:
                    return false;
            }
        }

        public override bool IsLongVarChar(int dataType)
        {
            if (dataType == (int)DataTypeEnum.adLongVarChar) return true;
            return false;
        }

        public override bool IsLongVarWChar(int dataType)
        {
            if (dataType == (int)DataTypeEnum.adLongVarWChar) return true;
            return false;
        }

        /// <summary>
        /// These give the ADO codes to use when a caller needs a concrete varchar, boolean or
        /// integer type for a new parameter or column.
        /// </summary>
        public override int VarCharType { get { return (int)DataTypeEnum.adVarChar; } }
        public override int BooleanType { get { return (int)DataTypeEnum.adBoolean; } }
        public override int IntegerType { get { return (int)DataTypeEnum.adInteger; } }
        public override string GetDescription(int dataType)
        {
            // Enum.ToString yields the member name for a known code, e.g. 3 gives adInteger, and
            // the bare digits for a code DataTypeEnum does not define.
            return ((DataTypeEnum)dataType).ToString();
        }

		#endregion DataTypes

        //
        // basic operations
        //
		#region Operations


        public override void Open()
        {
            // Empty connection string, user and password arguments make ADO use the
            // ConnectionString already set on mConnection, so the setter must run before this
            // call.
            mConnection.Open("", "", "", -1);
        }

        #endregion Operations

        //
        // Command and Parameter
        //
		#region Parameter

        public override object CreateDbCommand()
        {
            // Both overloads hand out a command already bound to mConnection. The return type is
            // object, so callers pass it back into the methods below, which cast it to
            // ADODB.Command.
            return CreateCommand();
        }

        public override object CreateDbCommand(string commandText)
        {
            ADODB.Command cmd = CreateCommand();
            cmd.CommandText = commandText;
            return cmd;
        }

        private ADODB.Command CreateCommand()
        {
            // 507 = ADODB.Command - HEX
            Guid adoGuid = new Guid("00000507-0000-0010-8000-00AA006D2EA4");
            Type adoType = Type.GetTypeFromCLSID(adoGuid);
            ADODB.Command cmd = new ADODB.Command();
            // Every command gets mConnection as its ActiveConnection when it is created, so it
            // runs on this object's connection with no further setup.
            cmd.ActiveConnection = mConnection;
            return cmd;
        }

        public override void AddCommandParameter(object command, DbDataType paramType)
        {
            _Command cmd = (ADODB.Command)command;
            // Appends an unnamed input parameter of the given provider type, with size 0 and no
            // value yet. The value is set later by position through SetCommandParameterValue, so
            // parameters must be appended in the order the command text expects them.
            ADODB.Parameter param = cmd.CreateParameter("", (ADODB.DataTypeEnum)(int)paramType.ProviderType, ADODB.ParameterDirectionEnum.adParamInput, 0, Type.Missing);
            cmd.Parameters.Append(param);
        }
        public override void AddCommandParameter(object command, string paramName, int dataType, int size, bool isInputType, bool isNullable)
        {
            _Command cmd = (ADODB.Command)command;
            // Direction and size are fixed when the parameter is created; the flags below then
            // adjust it before it is appended.
            ADODB.Parameter param = cmd.CreateParameter(paramName, (ADODB.DataTypeEnum)dataType, ADODB.ParameterDirectionEnum.adParamInput, size, Type.Missing);
            // The parameter is created as input; a false isInputType makes it an output parameter.
            if(!isInputType) param.Direction = ADODB.ParameterDirectionEnum.adParamOutput;
            // The nullable flag is OR-ed into the existing attributes, so any attribute bits ADO
            // already set are kept.
            if (isNullable) param.Attributes = param.Attributes | (int)ADODB.ParameterAttributesEnum.adParamNullable;
            cmd.Parameters.Append(param);
        }

        public override void AddCommandParameter(object command, string paramName, int dataType, int size)
        {
            _Command cmd = (ADODB.Command)command;
            // Matches the longer overload called with isInputType true and isNullable false: a
            // named input parameter of the given size.
            ADODB.Parameter param = cmd.CreateParameter(paramName, (ADODB.DataTypeEnum)dataType, ADODB.ParameterDirectionEnum.adParamInput, size, Type.Missing);
            cmd.Parameters.Append(param);
        }

        public override void RemoveParameterAt(object command, int paramIndex)
        {
            ADODB.Command cmd = (ADODB.Command)command;
            // Deletes by position, so every parameter after it shifts down by one, and any index
            // held for those parameters must be lowered to match.
            cmd.Parameters.Delete(paramIndex);
        }

        public override void SetCommandType(object command, CommandType value)
        {
            ADODB.Command cmd = (ADODB.Command)command;
            // The cast goes through int, so it relies on the two enums sharing values, e.g.
            // CommandType.Text (1) becomes adCmdText (1) and StoredProcedure (4) becomes
            // adCmdStoredProc (4).
            cmd.CommandType = (ADODB.CommandTypeEnum)(int)value;
        }

        public override void SetCommandText(object command, string sql)
        {
            ADODB.Command cmd = (ADODB.Command)command;
            cmd.CommandText = sql;
        }

        public override Object ExecuteScalar(object command, string column)
        {
            // Returns the named column of the first row, or null when nothing came back. A column
            // name that is not in the result makes the Fields lookup throw.
            ADODB.Recordset rec = Execute(command);
            // RecordCount is -1 when the provider cannot count rows, so EOF tells whether a row
            // came back.
            if (rec.RecordCount != 0 && !rec.EOF) return rec.Fields[column].Value;

            return null; // not found
        }

        public override Object ExecuteReader(object command)
        {
            return Execute(command);
        }

        private Recordset Execute(object command)
        {
            object o;
            object p = null;
            ADODB.Command cmd = (ADODB.Command)command;
            // o receives the records-affected count from ADO, which this path discards, and only
            // the Recordset is returned.
            return cmd.Execute( out o, ref p, -1);
        }

        public override bool HasRows(object recSet)
        {
            // Only tests EOF, so once the rows have been read through GetValue or GetValues it
            // reports false, even if the result had rows.
            return (!EOF(recSet));
        }

        public override int FieldCount(object recSet)
        {
            ADODB.Recordset rs = (ADODB.Recordset)recSet;
            return rs.Fields.Count;
        }

        public override bool Read(object recSet)
        {
            // Read does not move the cursor; the move happens in GetValue or GetValues. A reading
            // loop must therefore call one of them on each pass, or Read keeps returning true on
            // the same row.
            return !EOF(recSet);
        }
        private bool EOF(object recSet)
        {
            // forward only, so no need to keep track of count.
            ADODB.Recordset rs = (ADODB.Recordset)recSet;
            return rs.EOF;
        }
        #endregion Parameter


        //
        // Schema, Recordset, Datatable etc.
        // 
		#region Schema

        public override DataTable GetSchemaTable(object recSet)
        {
            ADODB.Recordset rs = (ADODB.Recordset)recSet;
            // Builds one row per field, holding its name and its ADO type, so the table describes
            // the recordset's columns rather than its data. The cursor is left where it is.
            DataTable table = new DataTable();

            // create columns
            table.Columns.Add("ColumnName");
            table.Columns.Add("DataType");
            for (int i = 0; i < rs.Fields.Count; ++i)
                table.Rows.Add(rs.Fields[i].Name, rs.Fields[i].Type);
            return table;
        }

        public override Object GetValue(object recSet, string name)
        {
            // Each call advances one row, so it reads a single named column per row; GetValues
            // takes all the columns of one row at once.
            ADODB.Recordset rs = (ADODB.Recordset)recSet;
            // The value is read before the move, as a Field shows the current row.
            object value = rs.Fields[name].Value;
            rs.MoveNext();
            return value;
        }

        public override void GetValues(object recSet, object[] values)
        {
            // values must hold at least Fields.Count slots, or the loop throws
            // IndexOutOfRangeException. After the copy the cursor moves to the next row, which is
            // what lets the loop in CnvRStoDT reach EOF.
            ADODB.Recordset rs = (ADODB.Recordset)recSet;
            for (int i = 0; i < rs.Fields.Count; ++i)
                values[i] = rs.Fields[i].Value;
            rs.MoveNext();
        }

        protected override int GetParameterType(object command, int paramIndex)
        {
            ADODB.Command cmd = (ADODB.Command)command;
            return (int)cmd.Parameters[paramIndex].Type;
        }

        protected override void SetCommandParameterValue(object command, int paramIndex, object value)
        {
            ADODB.Command cmd = (ADODB.Command)command;
            // Assigns by position in the Parameters collection, in the order the parameters were
            // appended.
            cmd.Parameters[paramIndex].Value = value;
        }

        #endregion Schema

        public override void Close()
        {
            this.mConnection.Close();
        }
        public override bool IsOpen
        {
            get { return mConnection.State == 1; }
        }

        public override DataTable GetDT(string sql) {
            // 535 = _Recordset - HEX
            Guid adoGuid = new Guid("00000535-0000-0010-8000-00AA006D2EA4");
            Type adoType = Type.GetTypeFromCLSID(adoGuid);
            ADODB.Recordset rsModel = new Recordset();
            // Opens a recordset directly on mConnection with unspecified cursor and lock types,
            // copies it whole and traces the row count with the SQL text. Errors from Open reach
            // the caller.
            rsModel.Open(sql, this.mConnection, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
            DataTable copiedTable = CnvRStoDT(rsModel);
            Log.Trace(new object[] { "results", copiedTable.Rows.Count, "sql", sql });
            return copiedTable;
        }

        public override DataTable GetDT(string sql, int offset)
        {
            DataTable dt = new DataTable();
            // 535 = _Recordset - HEX
            Guid adoGuid = new Guid("00000535-0000-0010-8000-00AA006D2EA4");
            Type adoType = Type.GetTypeFromCLSID(adoGuid);
            ADODB.Recordset rsModel = new Recordset();
            try {
                // Unlike the single-argument form, an error from Open is logged here rather than
                // thrown.
                rsModel.Open(sql, this.mConnection, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
                // A RecordCount of 0 returns a table with no columns at all. A provider that
                // cannot count gives -1, which is not 0, so that result is still copied.
                if (rsModel.RecordCount == 0) return dt;
            }
            catch (Exception e) { Log.Exception(e, "sql", sql); }
            return CnvRStoDT(rsModel);
        }

        public override DataTable GetDT(object command)
        {
            object o;
            object p = null;
            ADODB.Command cmd = (ADODB.Command)command;
            // Runs the command the same way Execute does. The copy reads to EOF, so the recordset
            // is used up afterwards.
            Recordset rs = cmd.Execute( out o, ref p, -1);
            return CnvRStoDT(rs);
        }

        /// <summary>
        /// Columns are named after the fields and typed object, and rows are pulled until EOF while
        /// GetValues moves one row each pass; a recordset with 3 fields and 2 rows becomes a table
        /// of 3 columns and 2 rows. Two fields with the same name make Columns.Add throw. Any error
        /// is logged and rethrown unchanged.
        /// </summary>
        private DataTable CnvRStoDT(Recordset recSet)
        {

            try
            {
                DataTable dt = new DataTable();
                // The Recordset's columns and rows are copied through its Fields, as
                // OleDbDataAdapter.Fill(dt, recSet) does where OleDb has COM (not under mono).
                for (int i = 0; i < recSet.Fields.Count; ++i)
                    dt.Columns.Add(recSet.Fields[i].Name, typeof(object));
                while (!recSet.EOF)
                {
                    object[] values = new object[dt.Columns.Count];
                    GetValues(recSet, values);
                    dt.Rows.Add(values);
                }
                return dt;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }


        protected override ReturnCode UpdateDatabaseEx(string sql, DataTable table, DataTable changes)
        {
            return default(ReturnCode);
        }

        public override int ExecuteNonQuery(string sql, string description, bool traceSQL = true)
        {
            object o;
            object p = null;
            ((ADODB.Command)CreateDbCommand(sql, description, traceSQL)).Execute(out o, ref p, -1);
            // o holds the records-affected count that ADO reports for the command, and Cast.ToInt
            // turns it into the returned int. The command built by CreateDbCommand must be an
            // ADODB.Command for the cast to hold.
            return Cast.ToInt(o);
        }

        #region Schema

        public override DataTable GetTablesSchema(string catalogName, string schemaName, string tableName, string type)
        {
            // Empty strings become null so that criterion is left unrestricted. For example,
            // giving only the table name Orders yields the criteria null, null, Orders, null and
            // lists that table in any catalog or schema.
            catalogName = string.IsNullOrEmpty(catalogName) ? null : catalogName;
            schemaName = string.IsNullOrEmpty(schemaName) ? null : schemaName;
            tableName = string.IsNullOrEmpty(tableName) ? null : tableName;
            type = string.IsNullOrEmpty(type) ? null : type;

            return OpenSchema(SchemaEnum.adSchemaTables, new object[] { catalogName, schemaName, tableName, type });
        }

        // Finds columns; if schema is empty, any table with the name qualifies
        public override DataTable GetColumnsSchema(string catalogName, string schemaName, string tableName)
        {
            // Catalog and schema are normalised, but tableName is passed as given.
            schemaName = string.IsNullOrEmpty(schemaName) ? null : schemaName;
            catalogName = string.IsNullOrEmpty(catalogName) ? null : catalogName;
            DataTable t = OpenSchema(SchemaEnum.adSchemaColumns, new object[] { catalogName, schemaName, tableName });
            // IS_LONG is added after the copy, because CnvRStoDT creates only the provider's
            // columns. The base helper then works on the finished table.
            t.Columns.Add("IS_LONG", typeof(bool));
            Lorrorio.Data.Connection.DbConnectionAbstraction.SetIsLongFromAdoFlags(t);

            return t;
        }
        public override DataTable GetPrimaryKeySchema(string pkCatalog, string pkSchema, string pkTable)
        {
            // Normalised as in the column lookup above; the table name is passed as given.
            pkSchema = string.IsNullOrEmpty(pkSchema) ? null : pkSchema;
            pkCatalog = string.IsNullOrEmpty(pkCatalog) ? null : pkCatalog;
            return OpenSchema(SchemaEnum.adSchemaPrimaryKeys, new object[] { pkCatalog, pkSchema, pkTable });
        }

        public override DataTable GetForeignKeySchema(
            string leftCatalog, string leftSchema, string leftTable,
            string rightCatalog, string rightSchema, string rightTable)
        {
            leftSchema = string.IsNullOrEmpty(leftSchema) ? null : leftSchema;
            leftCatalog = string.IsNullOrEmpty(leftCatalog) ? null : leftCatalog;

            rightSchema = string.IsNullOrEmpty(rightSchema) ? null : rightSchema;
            rightCatalog = string.IsNullOrEmpty(rightCatalog) ? null : rightCatalog;
            // In the ADO foreign-key criteria order, the left triple restricts the primary-key
            // table and the right triple restricts the table that holds the foreign key.
            return OpenSchema(SchemaEnum.adSchemaForeignKeys, new object[] { leftCatalog, leftSchema, leftTable, 
                rightCatalog, rightSchema, rightTable });
        }

        public override DataTable GetIndexesSchema(string tableName)
        {
            return OpenSchema(SchemaEnum.adSchemaIndexes, new object[] { null, null, tableName });
        }
        private DataTable OpenSchema(SchemaEnum schema, object[] criteria)
        {
            DataTable t;
            // 535 = _Recordset - HEX
            Guid adoGuid = new Guid("00000535-0000-0010-8000-00AA006D2EA4");
            Type adoType = Type.GetTypeFromCLSID(adoGuid);
            ADODB.Recordset rsModel = new Recordset();   
            // The Recordset created first is replaced by the one the connection returns.
            // Type.Missing fills the optional provider schema ID, which the built-in SchemaEnum
            // values do not need.
            rsModel = this.mConnection.OpenSchema(schema, criteria, Type.Missing);
            t = CnvRStoDT(rsModel);
            return t;
        }
		#endregion Schema

        /// <summary>
        /// For provider names starting with msdasql or msdatashap, the DBQ key is looked for inside
        /// the unquoted Extended Properties value; for any other provider it is looked for in the
        /// whole connection string. When no DBQ is found, the connection's DefaultDatabase is
        /// returned instead.
        /// </summary>
        public string ExtractDBNameFromConnection()
        {
            // if standard: extract from the connection string
            // if using Access Driver: extract from extended properties within Provider string

            string provider = Str.ExtractParam(mConnection.ConnectionString, "Provider", ";").ToLower();
            string connectionStr = string.Empty;
            // The provider name is lowered first, so this prefix test ignores case.
            if (provider.StartsWith("msdasql") || provider.StartsWith("msdatashap"))
                connectionStr = Str.UnQuote( Str.ExtractParam(mConnection.ConnectionString, "Extended Properties", ";"));
            else
                connectionStr = mConnection.ConnectionString;

            string dbname = Str.ExtractParam(connectionStr, "DBQ", ";");
            if (string.IsNullOrEmpty(dbname)) dbname = mConnection.DefaultDatabase;
            return dbname;
        }
    }
}
    #endregion Interface implementations	
