using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace Lorrorio.Data.Connection
{
	/// <summary>
  /// Specific code for ODBC connections.
  /// </summary>
  public class wOdbcConnection : AdoConnectionAbstraction
  {
    /// <summary>
    /// Each pair maps the column name the ODBC driver returns to the name used in the common schema
    /// layout.
    /// </summary>
    private const string Catalog_Provider = "TABLE_CAT";
    private const string Catalog_XSchema = "TABLE_CATALOG";

    private const string TableSchema_Provider = "TABLE_SCHEM";
    private const string TableSchema_XSchema = "TABLE_SCHEMA";

    private const string Column_IsNullable = "IS_NULLABLE";
    private const string Column_Nullable = "NULLABLE";

    private const string Column_MaxLength = "CHARACTER_MAXIMUM_LENGTH";
    private const string Column_Size = "COLUMN_SIZE";

    /// <summary>
    /// The driver's SQL type codes (DATA_TYPE of the columns schema) and the OdbcType each one is.
    /// </summary>
    private static readonly Dictionary<int, OdbcType> SqlTypes = new Dictionary<int, OdbcType>
    {
      { 1, OdbcType.Char }, { 2, OdbcType.Numeric }, { 3, OdbcType.Decimal }, { 4, OdbcType.Int }, { 5, OdbcType.SmallInt },
      { 6, OdbcType.Double }, { 7, OdbcType.Real }, { 8, OdbcType.Double }, { 9, OdbcType.Date }, { 10, OdbcType.Time },
      { 11, OdbcType.Timestamp }, { 12, OdbcType.VarChar }, { 91, OdbcType.Date }, { 92, OdbcType.Time }, { 93, OdbcType.Timestamp },
      { -1, OdbcType.Text }, { -2, OdbcType.Binary }, { -3, OdbcType.VarBinary }, { -4, OdbcType.Image }, { -5, OdbcType.BigInt },
      { -6, OdbcType.TinyInt }, { -7, OdbcType.Bit }, { -8, OdbcType.NChar }, { -9, OdbcType.NVarChar }, { -10, OdbcType.NText },
      { -11, OdbcType.UniqueIdentifier }
    };
    /// <summary>
    ///  Create a instance of the object for operations on ODBC data sources
    /// </summary>
    public wOdbcConnection()
    {
      mConnection = new OdbcConnection();
    }

    /// <summary>
    /// Finalizes an instance of the wOdbcConnection class.
    /// </summary>
    ~wOdbcConnection()
    {
      // Passes false so the shared cleanup knows it runs from the finalizer.
      Dispose(false);
    }
    /// <summary>
    /// Returns the tables schema.
    /// </summary>
    /// <param name="catalogName">The name of the catalog.</param>
    /// <param name="schemaName">The name of the schema.</param>
    /// <param name="tableName">The name of the table.</param>
    /// <returns>The results in a <see cref="System.Data.DataTable"/>.</returns>
    public override DataTable GetTablesSchema(string catalogName, string schemaName, string tableName, string type)
    {
      // Empty names become null because a null restriction means "no filter", while an empty
      // string would match only an empty name. ODBC's Tables collection takes three restrictions
      // (a fourth throws), so table type never narrows the result.
      return GetSchema("Tables", new[] { string.IsNullOrEmpty(catalogName) ? null : catalogName,
                                           string.IsNullOrEmpty(schemaName) ? null : schemaName,
                                           string.IsNullOrEmpty(tableName) ? null : tableName});
    }
    /// <summary>
    /// Gets the columns schema for a specific table.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <returns>The results in a <see cref="System.Data.DataTable"/>.</returns>
    public override DataTable GetColumnsSchema(string catalogName, string schemaName, string tableName)
    {
      DataTable table = base.GetColumnsSchema(catalogName, schemaName, tableName);
      
      // The renames turn provider column names into the names other adapters use, so callers can
      // read any source with one layout.
      table.Columns[Catalog_Provider].ColumnName = Catalog_XSchema;
      table.Columns[TableSchema_Provider].ColumnName = TableSchema_XSchema;
      // IS_NULLABLE must be removed before NULLABLE is renamed to it, or the rename throws
      // DuplicateNameException because the table already holds that name.
      table.Columns.Remove(Column_IsNullable);
      table.Columns[Column_Nullable].ColumnName = Column_IsNullable;
      table.Columns[Column_Size].ColumnName = Column_MaxLength;
      // DefaultValue only applies to rows added later; rows already filled from the provider keep
      // whatever IS_LONG they came with.
      table.Columns["IS_LONG"].DefaultValue = false;
      // COLUMN_FLAGS and NUMERIC_SCALE are added only to complete the common layout; every row
      // returned here holds DBNull in them.
      table.Columns.Add("COLUMN_FLAGS", typeof(int));
      table.Columns.Add("NUMERIC_SCALE", typeof(String)).AllowDBNull = true;
      // DATA_TYPE becomes the OdbcType that the Is...Type checks read, as the other adapters turn
      // it into their provider types.
      foreach (DataRow row in table.Rows)
      {
        OdbcType odbcType;
        if (SqlTypes.TryGetValue(Convert.ToInt32(row[Sch.ColumnDataType]), out odbcType))
          row[Sch.ColumnDataType] = (int)odbcType;
      }
      return table;
    }
    /// <summary>
    /// Gets the schemas.
    /// </summary>
    /// <param name="schemaType">Type of the schema <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.GetSchema"]/param'/>.</param>
    /// <param name="restrictionValues">The restriction values.</param>
    /// <returns></returns>
    protected override DataTable GetSchema(string schemaType, string[] restrictionValues = null)
    {
      return CastedConnection.GetSchema(schemaType, restrictionValues);
    }
    ///<summary>
    /// Return the internal connection converted to OdbcConnection
    ///</summary>
    ///<returns></returns>
    private OdbcConnection CastedConnection
    {
      get
      {
        // mConnection is set to an OdbcConnection in the constructor; the cast throws
        // InvalidCastException if it is ever replaced with another connection type.
        return (OdbcConnection)mConnection;
      }
    }
    /// <summary>
    /// Creates a database specific connection
    /// </summary>
    /// <param name="connectionSring">The connection string</param>
    /// <returns>New instance of DbConnection</returns>
    public override DbConnection CreateDbConnection(string connectionSring)
    {
      // Returns a separate connection, not the one this object holds; the caller owns it and must
      // dispose it.
      return new OdbcConnection(connectionSring);
    }
    /// <summary>
    /// Creates the data adapter.
    /// </summary>
    /// <param name="sql">The SQL.</param>
    /// <returns></returns>
    protected override DbDataAdapter CreateDataAdapter(string sql)
    {
      // Bound to the held connection, so it uses that connection's state and any transaction rules
      // that apply to it.
      return new OdbcDataAdapter(sql, CastedConnection);
    }
    /// <summary>
    /// Creates the command.
    /// </summary>
    /// <returns></returns>
    public override object CreateDbCommand()
    {
      // The command shares the held connection; it is not opened here.
      return new OdbcCommand() { Connection = CastedConnection };
    }
    /// <summary>
    /// Creates the command.
    /// </summary>
    /// <param name="commandText">The command text.</param>
    /// <returns></returns>
    public override object CreateDbCommand(string commandText)
    {
      return new OdbcCommand(commandText, CastedConnection);
    }
    /// <summary>
    /// Creates a specific parameter
    /// </summary>
    /// <returns></returns>
    public override DbParameter CreateParameter()
    {
      return new OdbcParameter();
    }

    /// <summary>
    /// Checks if a type is a integer one. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be checked</param>
    /// <returns>True if it is an integralness type</returns>
    public override bool IsIntegerType(int dataType)
    {
      // Any int can be cast; values that are not OdbcType members match no case and return false.
      switch ((OdbcType)dataType)
      {
        case OdbcType.BigInt:
        case OdbcType.Int:
        case OdbcType.SmallInt:
        case OdbcType.TinyInt:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Checks if a type is a numeric one. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be checked</param>
    /// <returns>True if it is an numeric type</returns>
    public override bool IsNumericType(int dataType)
    {
      switch ((OdbcType)dataType)
      {
        case OdbcType.Numeric:
        case OdbcType.Decimal:
        case OdbcType.Double:
        case OdbcType.Real:
          return true;
      }

      // Numeric is a superset of integer, so every integer type also counts as numeric.
      return IsIntegerType(dataType);
    }
    /// <summary>
    /// Checks if a type is a text one. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be checked</param>
    /// <returns>True if it is an text type</returns>
    public override bool IsTextType(int dataType)
    {
      switch ((OdbcType)dataType)
      {
        case OdbcType.Char:
        case OdbcType.NChar:
        case OdbcType.NText:
        case OdbcType.NVarChar:
        case OdbcType.Text:
        case OdbcType.VarChar:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Checks if a type is a DateTime one. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be checked</param>
    /// <returns>True if it is an DateTime type</returns>
    public override bool IsDateTimeType(int dataType)
    {
      // A type counts as date/time if it is a date, a time, a timestamp or a
      // DateTime/SmallDateTime; for example OdbcType.Time returns true here.
      return IsDateType(dataType) || IsTimeType(dataType) || IsTimeStampType(dataType) || IsDateTime(dataType);
    }

    /// <summary>
    /// Covers the two types that carry both date and time, which the single-type checks below do
    /// not.
    /// </summary>
    private bool IsDateTime(int dataType)
    {
      switch ((OdbcType)dataType)
      {
        case OdbcType.DateTime:
        case OdbcType.SmallDateTime:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsDateType(int dataType)
    {
      switch ((OdbcType)dataType)
      {
        case OdbcType.Date:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsTimeType(int dataType)
    {
      switch ((OdbcType)dataType)
      {
        case OdbcType.Time:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsTimeStampType(int dataType)
    {
      switch ((OdbcType)dataType)
      {
        case OdbcType.Timestamp:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsBooleanType(int dataType)
    {
      // Only OdbcType.Bit counts as boolean, the same value BooleanType returns.
      return dataType == BooleanType;
    }

    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsCurrencyType(int dataType)
    {
      // This adapter never reports a currency type, whatever value is passed.
      return false;
    }
    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsSingleType(int dataType)
    {
      // Compared as a raw int, not through OdbcType.
      return dataType == 14; // Single
    }
    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsWCharType(int dataType)
    {
      // Never true for ODBC types here.
      return false;
    }
    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsGuidType(int dataType)
    {
      return dataType == 15; //GUID
    }

    /// <summary>
    /// Tests if a type is a specific type. <include file="..\..\..\doc\wDynLib.xml" path='doc/members/member[@name="Items:le:wConnectibleObject.IsDateType"]/param'/>
    /// </summary>
    /// <param name="dataType">Type to be tested</param>
    /// <returns>True if is that data type</returns>
    public override bool IsBlobbyType(int dataType)
    {
      // Only fixed, variable and image binary count as blob types; text types such as NText are
      // not included.
      switch ((OdbcType)dataType)
      {
        case OdbcType.Binary:
        case OdbcType.Image:
        case OdbcType.VarBinary:
          return true;
      }
      return false;
    }
    /// <summary>
    /// Determines whether [is long var char] [the specified data type].
    /// </summary>
    /// <param name="dataType">Type of the data.</param>
    /// <returns>
    ///   <c>true</c> if [is long var char] [the specified data type]; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsLongVarChar(int dataType)
    {
      // This adapter never reports a long varchar; the same holds for the wide variant below.
      return false;
    }
    /// <summary>
    /// Determines whether [is long var W char] [the specified data type].
    /// </summary>
    /// <param name="dataType">Type of the data.</param>
    /// <returns>
    ///   <c>true</c> if [is long var W char] [the specified data type]; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsLongVarWChar(int dataType)
    {
      return false;
    }
    /// <summary>
    /// Return the data type for a varchar
    /// </summary>
    public override int VarCharType
    {
      // The int returned matches the casts used by the Is...Type checks, so VarCharType passes
      // IsTextType.
      get { return (int)OdbcType.VarChar; }
    }

    /// <summary>
    /// Return the data type for a boolean
    /// </summary>
    public override int BooleanType
    {
      get { return (int)OdbcType.Bit; }
    }

    /// <summary>
    /// Return the data type for an integer
    /// </summary>
    public override int IntegerType
    {
      get { return (int)OdbcType.Int; }
    }
    /// <summary>
    /// Sets the type of the command parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="paramType">Type of the param.</param>
    internal override void SetCommandParameterType(DbParameter parameter, DbDataType paramType)
    {
      ((OdbcParameter)parameter).OdbcType = (OdbcType)paramType.ProviderType;
    }
    /// <summary>
    /// Gets the type of the parameters.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="paramIndex">Index of the param.</param>
    /// <returns></returns>
    protected override int GetParameterType(object command, int paramIndex)
    {
      // Throws if paramIndex is outside the command's parameter collection; the command must be an
      // OdbcCommand.
      return (int)((OdbcCommand)command).Parameters[paramIndex].OdbcType;
    }
    /// <summary>
    /// Sets the command parameter value.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="paramIndex">Index of the param.</param>
    /// <param name="value">The value.</param>
    protected override void SetCommandParameterValue(object command, int paramIndex, object value)
    {
      ((OdbcCommand)command).Parameters[paramIndex].Value = value;
    }
    /// <summary>
    /// Gets the description of a type.
    /// </summary>
    /// <param name="dataType"> Value to retrieve the description</param>
    /// <returns>The Description</returns>
    public override string GetDescription(int dataType)
    {
      // For an int that is not an OdbcType member, ToString returns the number as text, for
      // example "999".
      return ((OdbcType)dataType).ToString();
    }
  }
}
