namespace Lorrorio.Data.Connection
{
	using Core;
	using System;
	using System.Data;
	using Core.Utility;

    /// <summary>
    /// Base class for provider connections. Derived classes supply the typed ADO.NET objects, which
    /// reach this class as plain object values.
    /// </summary>
    public abstract class DbConnectionAbstraction : IDisposable  
	{
		public DbConnectionAbstraction()
		{
		}

		/*
		 * Dispose and destructor implementation based on MSDN Example code for class depending on another (Connection)
		 */
		// Use C# destructor syntax for finalization code.
		~DbConnectionAbstraction() 
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}
		// Implement IDisposable.
		// Do not make this method virtual.
		// A derived class should not be able to override this method.
		public void Dispose() 
		{
			Dispose(true);
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// This is called with true from Dispose and with false from the finalizer. With false,
		/// other managed objects may already have been finalized.
		/// </summary>
		protected abstract void Dispose( bool dispose );

		#region Properties

		public abstract object ActiveConnection { get; }

		public abstract string Database { get; protected set; }
		public abstract string UserName { get; protected set; }
		public abstract string Password { get; protected set; }
		public abstract object AdditionalInformation { get; protected set; }
		public abstract bool IsConnected { get; }

		public abstract string ConnectionString { set; }

		public abstract int ActiveConnectionState { get; }

		#endregion

		#region Type mapping methods
		public abstract bool IsIntegerType(int dataType);
		public abstract bool IsNumericType(int dataType);
		public abstract bool IsTextType(int dataType);
		public abstract bool IsDateTimeType(int dataType);
		public abstract bool IsDateType(int dataType);
		public abstract bool IsTimeType(int dataType);
		public abstract bool IsTimeStampType(int dataType);
		public abstract bool IsBooleanType(int dataType);
		public abstract bool IsCurrencyType(int dataType);
		public abstract bool IsSingleType(int dataType);
		public abstract bool IsWCharType(int dataType);
		public abstract bool IsGuidType(int dataType);
		public abstract bool IsBlobbyType(int dataType);
		public abstract bool IsLongVarChar(int dataType);
		public abstract bool IsLongVarWChar(int dataType);

		public abstract int VarCharType { get; }
		public abstract int BooleanType { get; }
		public abstract int IntegerType { get; }
		public abstract string GetDescription(int mProviderDataType);
		#endregion

		#region Connection methods

		public abstract void Open();
		public abstract bool IsOpen {get;}
		public abstract void Close();

		#endregion

		#region DataTable and DataReader

		public abstract DataTable GetDT(string sql);
		public abstract DataTable GetDT(string sql, int offset);
		public abstract DataTable GetDT(object command);
		public abstract object CreateDbCommand();

		public abstract object CreateDbCommand(string commandText);

		public abstract void AddCommandParameter(object command, DbDataType paramType);
		public abstract void AddCommandParameter(object command, string paramName, int dataType, int size);

		/// <summary>
		/// Add a sql parameter with extra knowledge of the parameter
		/// </summary>
		/// <param name="command">SqlCommand object</param>
		/// <param name="paramName">The parameter name</param>
		/// <param name="dataType">database independant, use ADODB.DataTypeEnum</param>
		/// <param name="size">Text size</param>
		/// <param name="isInputType">true if parameter is for input only</param>
		/// <param name="isNullable">true if parameter is allowed to be null</param>
		public abstract void AddCommandParameter(object command, string paramName, int dataType, int size, bool isInputType, bool isNullable);
		public abstract void RemoveParameterAt(object command, int paramIndex);
		public abstract object ExecuteScalar(object command, string column);
		public abstract object ExecuteReader(object command);
		public abstract void SetCommandType(object command, CommandType value);
		public abstract void SetCommandText(object command, string sql);
		protected abstract int GetParameterType(object command, int paramIndex);
		protected abstract void SetCommandParameterValue(object command, int paramIndex, object value);

		public abstract bool HasRows(object reader);
		public abstract int FieldCount(object reader);
		public abstract bool Read(object reader);
		public abstract DataTable GetSchemaTable(object reader);
		public abstract object GetValue(object reader, string name);
		public abstract void GetValues(object reader, object[] values);

		#endregion

		#region DataTable to Database updates

		protected abstract ReturnCode UpdateDatabaseEx(string sql, DataTable table, DataTable changes);

		public abstract int ExecuteNonQuery(string SQL, string description, bool traceSQL = true);

		public abstract DataTable GetTablesSchema(string catalogName, string schemaName, string tableName, string type);
		public abstract DataTable GetColumnsSchema(string catalogName, string schemaName, string tableName);
		public abstract DataTable GetPrimaryKeySchema(string pkCatalog, string pkSchema, string pkTable);
		public abstract DataTable GetForeignKeySchema(string leftCatalog, string leftSchema, string leftTable, string rightCatalog, string rightSchema, string rightTable);
		public abstract DataTable GetIndexesSchema(string tableName);


		#endregion

		#region Public methods

		public void OpenDatabase(DbConnectArgs args, string connectionString)
		{
			try
			{
				// Set the database
				Database = args.Database;

				// Set the optional paramaters
				UserName = args.UserName;
				Password = args.Password;
				AdditionalInformation = args.AdditionalInformation;

				Log.Trace(Str.ObfuscateConnectionStringPassword(connectionString), "Database", Database, "UserName", UserName);

				// Check the connection, if it's open then close
				if (IsOpen)
					Close();

				// Set the connection string & Open the database
				ConnectionString = connectionString;

				Open();
			}
			catch (Exception e)
			{
				Log.Exception(e, "Database", Database, "UserName", UserName, "connectionString", Str.ObfuscateConnectionStringPassword(connectionString));
				// Every failure, including property setters and Close, reaches callers as
				// DbConnectionException with the original as the inner exception.
				throw new DbConnectionException(e.Message, e);
			}
		}

		/// <summary>
		/// A method for getting our data from our database and storing it in a DataTable
		/// </summary>
		/// <param name="sql">SELECT SQL statement to be used in ADO.NET command object</param>
		/// <param name="description">Description used when tracing</param>
		/// <param name="traceSQL">true to include the SQL in the trace</param>
		/// <returns>DataTable object containing queried results</returns>
		public DataTable GetDT(string sql, string description, bool traceSQL = true)
		{
			TraceSQL(description, sql, traceSQL);
			// The trace is written before the query runs, so it is recorded even when the query
			// throws.
			return GetDT(sql);
		}

		public object CreateDbCommand(string sql, string description, bool traceSQL = true)
		{
			TraceSQL(description, sql, traceSQL);
			return CreateDbCommand(sql);
		}

		public static bool IsNull(object parameterValue)
		{
			return (parameterValue == null || parameterValue == DBNull.Value);
		}

		/// <summary>
		/// Set a command parameter
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="paramIndex">Zero based parameter index</param>
		/// <param name="paramValue">Input value</param>
		/// <param name="result">On error the error message otherwise unchanged</param>
		/// <returns>ReturnCode.Success on success otherwise ReturnCode.Failed on error, <paramref name="result"/> may be checked for the error message.
		/// </returns>
		public virtual ReturnCode SetCommandParameterValue(object command, int paramIndex, object paramValue, ref object result)
		{
			// The parameter at paramIndex must already exist on the command, because its type
			// decides the conversion.
			var paramType = GetParameterType(command, paramIndex);
			Object value;
			var success = TryParseParameterValue(paramValue, paramType, out value, ref result);

			// The value is written to the command even when parsing failed. In that case it is
			// null, so callers must check the returned code rather than assume the parameter holds
			// their input.
			SetCommandParameterValue(command, paramIndex, value);
			return success;
		}

		/// <summary>
		/// Parse a parameter value
		/// </summary>
		/// <param name="paramValue">The parameter value to parse</param>
		/// <param name="type">The parameter type</param>
		/// <param name="value">The converted value</param>
		/// <param name="result">If an error occurs then the other raw reason for the failure</param>
		/// <returns>ReturnCode.Success on success otherwise ReturnCode.Failed on error.
		/// </returns>
		private ReturnCode TryParseParameterValue(object paramValue, int type, out object value, ref object result)
		{
			if (IsNull(paramValue))
			{
				// A null or DBNull input becomes DBNull for every parameter type,
				// including boolean, date, number and GUID, and is reported as success without any
				// type check.
				value = DBNull.Value;
				return ReturnCode.Success;
			}
			return TryCastParam(paramValue, type, out value, ref result);
		}
		
		/// <summary>
		/// Parse a parameter value
		/// </summary>
		/// <param name="paramValue">The parameter value to parse</param>
		/// <param name="type">The parameter type</param>
		/// <param name="value">The converted value</param>
		/// <param name="result">If an error occurs then the other raw reason for the failure</param>
		/// <returns>ReturnCode.Success on success otherwise ReturnCode.Failed on error.
		/// </returns>
		private ReturnCode TryCastParam(object paramValue, int type, out object value, ref object result)
		{
			var response = ReturnCode.NoErr;
			// The type tests run in this order, so a type id that matches several tests takes the
			// first branch. Any type matching none of them is passed on as text via
			// Convert.ToString, which uses the current culture.
			if (IsBooleanType(type))
				response = TryCastBoolParam(paramValue, out value, ref result);
			else if (IsDateTimeType(type))
				response = TryCastDateParam(paramValue, out value, ref result);
			else if (IsNumericType(type))
				response = TryCastNumberParam(paramValue, out value, ref result);
			else if (IsGuidType(type))
				response = TryCastGuidParam(paramValue, out value, ref result);
			else
				value = Convert.ToString(paramValue);
				
			return response;
		}

		private ReturnCode TryCastBoolParam(object param, out object value, ref object result)
		{
			ReturnCode responseCode;

			try
			{
				// Strings must read "true" or "false", in any case. A string "1" fails, while
				// numeric 0 gives false and any other number gives true.
				value = Convert.ToBoolean(param);
				responseCode = ReturnCode.NoErr;
			}
			catch
			{
				value = null;
				result = "#ERROR: " + Str.Quote(Convert.ToString(param), "\"") + " is an invalid boolean value";
				responseCode = ReturnCode.Failed;
			}
			return responseCode;
		}

		private ReturnCode TryCastDateParam(object param, out object value, ref object result)
		{
			if (param is DateTime)
			{
				value =  param;
				return ReturnCode.NoErr;
			}

			ReturnCode responseCode;
			if (param is Double)
			{
				try
				{
					// A double is read as an OLE Automation date: 2.0 gives 1 Jan 1900 00:00 and
					// 1.5 gives 31 Dec 1899 12:00. Values outside the supported range throw, which
					// is reported as an invalid date.
					value = DateTime.FromOADate((double)param);
					responseCode = ReturnCode.NoErr;
				}
				catch (Exception)
				{
					value = null;
					result = "#ERROR: " + Str.Quote(Convert.ToString(param), "\"") + " is an invalid date";
					responseCode = ReturnCode.Failed;
				}
			}
			else
			{
				// Any other input goes through Cast.ToDbDate, and a null result from it is treated
				// as an unparsable date.
				value = Cast.ToDbDate(param);
				if (value == null)
				{
					result = "#ERROR: " +
					         Str.Quote(Convert.ToString(param), "\"") + " is an invalid date";
					responseCode = ReturnCode.Failed;
				}
				else
					responseCode = ReturnCode.NoErr;
			}
			return responseCode;
		}

		private ReturnCode TryCastNumberParam(object param, out object value, ref object result)
		{
			ReturnCode responseCode;

			try
			{
				// Every numeric type, integer or not, is sent as a double. Strings are parsed in
				// the current culture, and overflow or format errors become Failed.
				value = Convert.ToDouble(param);
				responseCode = ReturnCode.NoErr;
			}
			catch
			{
				value = null;
				result = "#ERROR: " + Str.Quote(Convert.ToString(param), "\"") + " is an invalid number";
				responseCode = ReturnCode.Failed;
			}
			return responseCode;
		}

		private ReturnCode TryCastGuidParam(object param, out object value, ref object result)
		{
			Guid guid;

			// The input is turned into a string before parsing, so a Guid value and its text in
			// any standard format are both accepted.
			if (Guid.TryParse(Convert.ToString(param), out guid))
			{
				value = guid;
				return ReturnCode.NoErr;
			}
			value = null;
			result = "#ERROR: " + Str.Quote(Convert.ToString(param), "\"") + " is not a valid GUID";
			return ReturnCode.Failed;
		}

		/// <summary>
		/// Save our DataTable's changes to the database using ADO.NET's parameters and command object.
		/// you can configure this method to update specific DataRowState of the DataTable to save.
		/// </summary>
		/// <param name="description">Description used when tracing</param>
		/// <param name="table">The table containing the changes</param>
		/// <param name="sql">SELECT SQL statement to be used in ADO.NET command object</param>
		/// <param name="dataRowState">The DataRowState(s) to save.</param>
		/// <param name="traceSQL">true to include the SQL in the trace</param>
		/// <returns>ReturnCode.NoErr when there are no changes, ReturnCode.Failed when the changes have errors, otherwise the result of the update</returns>
		public ReturnCode UpdateDatabase(string description, DataTable table, string sql,
		                              DataRowState dataRowState, bool traceSQL = true)
		{
			TraceSQL(description, sql, traceSQL);

			// Just get the data that has changes to save
			var changes = table.GetChanges(dataRowState);

			// check for changes
			if (changes == null)
			{
				Log.Trace("DataSet returned no changes to save.");
				return ReturnCode.NoErr;
			}

			// check for errors
			if (changes.HasErrors)
			{
				Log.Trace("DataSet changes not saved because HasErrors returned true");
				return ReturnCode.Failed;
			}

			try
			{
				return UpdateDatabaseEx(sql, table, changes);
			}
			catch (Exception EX)
			{
				// This rejects pending changes on the whole table, not only the rows in the
				// requested DataRowState, so every unsaved edit in the table is lost before the
				// exception is rethrown.
				table.RejectChanges();
				Log.Exception(EX, "description", description, "TableName", table.TableName, "dataRowState", Convert.ToString(dataRowState));
				throw;
			}
		}

		protected static void TraceSQL(string description, string sql, bool traceSQL)
		{
			if (!State.IsTracing)
				return;

			// With traceSQL false only the description is logged, which keeps the SQL text out of
			// the trace.
			if (traceSQL)
				Log.TraceFromWrapper(1, description, "sql", sql);
			else
				Log.TraceFromWrapper(1, description);
		}

		/// <summary>
		/// The schema table must already contain both IS_LONG and COLUMN_FLAGS columns.
		/// </summary>
		protected static void SetIsLongFromAdoFlags(DataTable columnSchema)
		{
			// Add the IS_LONG column as the ACE provider does not define it
			foreach (DataRow row in columnSchema.Rows)
				row["IS_LONG"] = IsInADOColumnFlags(ADOColumnFlags.IsLong, Cast.ToInt(row["COLUMN_FLAGS"]));
		}

		private static bool IsInADOColumnFlags(ADOColumnFlags flag, int value)
		{
			// The test needs every bit of the flag to be set, not just any one of them.
			return ((value & (int)flag) == (int)flag);
		}

		public static string DbQuote(string value, bool includeEqual = true)
		{
			// Null yields " Is Null", which fits after a column name in a WHERE clause whether or
			// not includeEqual is set.
			if (value == null)
				return " Is Null";

			if (!includeEqual)
				return "'" + value.Replace("'", "''") + "'";

			// Single quotes are doubled, so it's becomes ='it''s'.
			return "='" + value.Replace("'", "''") + "'";
		}

		public static string Enclose(string colName, string delimiter = "",
		                             string leftEncloser = "'", string rightEncloser = "'")
		{
			// colName is not escaped. Enclose("Name", ",") gives 'Name', and the delimiter goes
			// after the closing encloser.
			return leftEncloser + colName + rightEncloser + delimiter;
		}

		public static string EncloseW(string colName, string delimiter, object value, string quote)
		{
			return Enclose(colName, delimiter) + Str.Quote(Convert.ToString(value), quote);
		}

		public static string EncloseW(string tblName, string colName, string delimiter, object value, string quote)
		{
			// Produces the quoted table and column joined by a dot, then the delimiter, then the
			// value quoted by Str.Quote with the given quote.
			return Enclose(tblName, "", "'", "'") + "." + EncloseW(colName, delimiter, value, quote);
		}

		#endregion
	}

	public class DbConnectionException : Exception
	{
		public DbConnectionException()
		{

		}

		public DbConnectionException(string Message)
			: base(Message)
		{

		}

		public DbConnectionException(string Message, Exception Inner)
			: base(Message, Inner)
		{

		}
	}
}
