using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using MySql.Data.MySqlClient;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Data;
using Lorrorio.CoreUI;

///
/// DataTypes from http://www.w3schools.com/php/php_mysql_data_types.asp
/// A list of the most important MySQL data types (Booleans Tinyint(1), int, float, date),...
///

namespace Lorrorio.Data.Connection
{
    /// <summary>
    /// MySQL form of AdoConnectionAbstraction. Every int "dataType" in this class is a MySqlDbType
    /// value cast to int. It must not be mixed with OleDbType numbers from wOleDbConnection,
    /// because the same number can name a different type there.
    /// </summary>
    public class wMySqlConnection : AdoConnectionAbstraction
    {
        /// <summary>
        /// Lowercase type names as the columns schema reports them in DATA_TYPE. The switch that
        /// uses them matches exactly and is case-sensitive, so "INT" skips these and goes to
        /// Enum.Parse.
        /// </summary>
        private class ProviderDataType
        {
            public const string Integer = "int";
            public const string Varchar = "varchar";
            public const string BigInt = "bigint";
            public const string SmallInt = "smallint";
            public const string TinyInt = "tinyint";
            public const string MediumInt = "mediumint";
            public const string Char = "char";
        }

        public wMySqlConnection()
        {
            mConnection = new MySqlConnection();
        }

        /// <summary>
        /// Dispose(false) is the finalizer path of the standard dispose pattern, so managed objects
        /// must not be touched from there.
        /// </summary>
        ~wMySqlConnection()
        {
            Dispose(false);
        }

        /// <summary>
        /// Throws InvalidCastException if mConnection ever holds anything but a MySqlConnection.
        /// The constructor is the only place shown that sets it.
        /// </summary>
        private MySqlConnection CastedConnection { get { return (MySqlConnection)mConnection; } }

        #region Core Methods

        /// <summary>
        /// Returns a new connection that is not stored in mConnection. The caller owns it and must
        /// dispose it.
        /// </summary>
        public override DbConnection CreateDbConnection(string connectionSring)
        {
            return new MySqlConnection(connectionSring);
        }

        protected override DbDataAdapter CreateDataAdapter(string sql)
        {
            return new MySqlDataAdapter(sql, CastedConnection);
        }

        /// <summary>
        /// Bound to the wrapped connection, so that connection must be open before the command
        /// runs.
        /// </summary>
        public override object CreateDbCommand()
        {
            MySqlCommand command = new MySqlCommand();
            command.Connection = CastedConnection;
            return command;
        }

        public override object CreateDbCommand(string commandText)
        {
            return new MySqlCommand(commandText, CastedConnection);
        }

        public override DbParameter CreateParameter()
        {
            return new MySqlParameter();
        }

        /// <summary>
        /// ProviderType must hold a MySqlDbType value. An OleDbType number would be read here as
        /// whatever MySqlDbType has that number.
        /// </summary>
        internal override void SetCommandParameterType(DbParameter parameter, DbDataType paramType)
        {
            ((MySqlParameter)parameter).MySqlDbType = (MySqlDbType)paramType.ProviderType;
        }

        #endregion

        #region items defined in ADODBAbstraction

        /// <summary>
        /// The command must be a MySqlCommand and paramIndex must lie within Parameters, or the
        /// cast or the indexer throws.
        /// </summary>
        protected override int GetParameterType(object command, int paramIndex)
        {
            return (int)((MySqlCommand)command).Parameters[paramIndex].MySqlDbType;
        }

        protected override void SetCommandParameterValue(object command, int paramIndex, object value)
        {
            ((MySqlCommand)command).Parameters[paramIndex].Value = value;
        }

        #endregion

        #region Type tests

        /// <summary>
        /// Byte and UByte (tinyint) are not listed. Columns that CnvDataTypeFromTextToEnum maps to
        /// Byte therefore test false here and in IsNumericType.
        /// </summary>
        public override bool IsIntegerType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;

            switch (t)
            {
                case MySqlDbType.Int16: // smallint
                case MySqlDbType.Int24: // mediumint
                case MySqlDbType.Int32: // int
                case MySqlDbType.Int64: // bigint
                case MySqlDbType.UInt16:
                case MySqlDbType.UInt24:
                case MySqlDbType.UInt32:
                case MySqlDbType.UInt64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both Decimal and NewDecimal count. Float counts here and also in IsSingleType.
        /// </summary>
        public override bool IsNumericType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.Decimal
                || t == MySqlDbType.Double
                || t == MySqlDbType.Float
                || t == MySqlDbType.NewDecimal
                || IsIntegerType(dataType);
        }

        /// <summary>
        /// Schema rows of type char are stored as TinyText, so they count as text here.
        /// </summary>
        public override bool IsTextType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            switch (t)
            {
                case MySqlDbType.VarChar:
                case MySqlDbType.VarString:
                case MySqlDbType.String:
                case MySqlDbType.TinyText:
                case MySqlDbType.MediumText:
                case MySqlDbType.LongText:
                case MySqlDbType.Text:
                    return true;
            }
            return false;
        }

        public override bool IsDateTimeType(int dataType)
        {
            // DateTime needs its own test because IsDateType matches only Date. Any one match
            // returns true.
            return IsDateType(dataType) || IsTimeType(dataType) || IsTimeStampType(dataType) || IsDateTime(dataType);
        }

        private bool IsDateTime(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.DateTime;
        }

        public override bool IsDateType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.Date;
        }

        public override bool IsTimeType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.Time;
        }

        public override bool IsTimeStampType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.Timestamp;
        }

        public override bool IsBooleanType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            // Bit is also what BooleanType returns, so a parameter created from BooleanType tests
            // true here.
            return t == MySqlDbType.Bit;
        }

        public override bool IsCurrencyType(int dataType)
        {
            // MySql doesn't have a currency type
            return false;
        }

        public override bool IsSingleType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.Float;
        }

        public override bool IsWCharType(int dataType)
        {
            // MySql doesn't have a wchar type
            return false;
        }

        public override bool IsGuidType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;
            return t == MySqlDbType.Guid;
        }

        /// <summary>
        /// JSON and Set are grouped with binary data, not with text.
        /// </summary>
        public override bool IsBlobbyType(int dataType)
        {
            MySqlDbType t = (MySqlDbType)dataType;

            switch (t)
            {
                case MySqlDbType.JSON:
                case MySqlDbType.Set:
                case MySqlDbType.TinyBlob:
                case MySqlDbType.MediumBlob:
                case MySqlDbType.LongBlob:
                case MySqlDbType.Blob:
                case MySqlDbType.Geometry:
                case MySqlDbType.Binary:
                case MySqlDbType.VarBinary:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Always false for MySQL. Long text is reported by IsTextType through LongText instead.
        /// </summary>
        public override bool IsLongVarChar(int dataType)
        {
            return false;
        }

        public override bool IsLongVarWChar(int dataType)
        {
            return false;
        }

        #endregion

        #region Type Data

        public override int VarCharType { get { return (int)MySqlDbType.VarChar; } }
        public override int BooleanType { get { return (int)MySqlDbType.Bit; } }
        public override int IntegerType { get { return (int)MySqlDbType.Int32; } }

        #endregion

        #region typeNames

        public override string GetDescription(int dataType)
        {
            // Gives the enum name. A number with no enum member comes back as its digits.
            MySqlDbType t = (MySqlDbType)dataType;
            return t.ToString();
        }

        #endregion

        #region GetSchema

        /// <summary>
        /// Get a DataTable of schema and data definitions for a database view
        /// The db connection should already be opened by the caller
        /// You must dispose of the dataTable yourself - it is not returned to any pool
        /// </summary>
        /// <param name="catalogName">Name of the database catalog</param>
        /// <param name="schemaName">Name of the database schema</param>
        /// <param name="tableName">Name of the table for which to retrieve schema information (* for all)</param>
        /// <param name="type">Table type, e.g. "TABLE" or "VIEW"; empty for all</param>
        /// <returns>DataTable</returns>
        public override DataTable GetTablesSchema(string catalogName, string schemaName, string tableName, string type)
        {
            // MySql calls a table "BASE TABLE"; asked for "TABLE", the name given back below
            if (type == Sch.TableTypeValue_Table) type = "BASE TABLE";
            DataTable tablesDT = base.GetTablesSchema(catalogName, schemaName, tableName, type);

            // Hack to work around MySql's unusual table types.....
            DataRow[] rows = tablesDT.Select("TABLE_TYPE = 'BASE TABLE'");
            foreach (DataRow r in rows)
            {
                // Base tables become "TABLE", the name the OLE DB tables schema uses. Views and
                // other types keep the provider's value.
                r["TABLE_TYPE"] = "TABLE";
            }

            return tablesDT;
        }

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
            DataTable columnSchema = base.GetColumnsSchema(catalogName, schemaName, tableName);
            return NormalizedColumnSchemaDT(columnSchema);
        }

        /// <summary>
        /// COLUMN_FLAGS is added but left DBNull on every row here. Adding it a second time to the
        /// same table throws DuplicateNameException.
        /// </summary>
        private DataTable NormalizedColumnSchemaDT(DataTable columnSchema)
        {
            columnSchema.Columns.Add("COLUMN_FLAGS", typeof(int));
            // A failure stops conversion at that row. The error is reported and then passed on to
            // the caller.
            try
            {
                foreach (DataRow row in columnSchema.Rows)
                {
                    CnvDataTypeFromTextToEnum(row);
                    CnvIsNullableTextToBool(row);
                }
            }
            catch (Exception e)
            {
                Messaging.DeveloperAlert(e);
                throw;
            }
            return columnSchema;
        }

        private void CnvDataTypeFromTextToEnum(DataRow row)
        {
            // Replaces the type name in DATA_TYPE with the MySqlDbType number, in place.
            string typeName = Convert.ToString(row[ColumnName.DATA_TYPE]);
            MySqlDbType enumValue;
            switch (typeName)  // For some types MySql returns strings that aren't properly recognized by Enum.Parse
            {
                case ProviderDataType.Integer:
                    enumValue = MySqlDbType.Int32;
                    break;
                case ProviderDataType.BigInt:
                    enumValue = MySqlDbType.Int64;
                    break;
                case ProviderDataType.SmallInt:
                    enumValue = MySqlDbType.Int16;
                    break;
                // Every tinyint, including tinyint(1), becomes Byte, so such columns do not test
                // as boolean.
                case ProviderDataType.TinyInt:
                    enumValue = MySqlDbType.Byte;
                    break;
                case ProviderDataType.MediumInt:
                    enumValue = MySqlDbType.Int24;
                    break;
                case ProviderDataType.Char:
                    // char is stored as TinyText, so fixed-length char columns are treated as
                    // ordinary text.
                    enumValue = MySqlDbType.TinyText;
                    break;
                case ProviderDataType.Varchar:
                    enumValue = MySqlDbType.VarChar;
                    break;
                case "point":
                case "linestring":
                case "polygon":
                case "multipoint":
                case "multilinestring":
                case "multipolygon":
                case "geometrycollection":
                    enumValue = MySqlDbType.Geometry;
                    break;
                default:
                    // Case-insensitive, so "datetime" gives DateTime and "decimal" gives Decimal.
                    // A name with no enum member throws ArgumentException, which ends the loop in
                    // NormalizedColumnSchemaDT.
                    enumValue = (MySqlDbType)Enum.Parse(typeof(MySqlDbType), typeName, true);
                    break;
            }
            row[ColumnName.DATA_TYPE] = Cast.ToInt(enumValue);
        }

        private void CnvIsNullableTextToBool(DataRow row)
        {
            // The provider reports nullability as text. It is replaced with the result of
            // Cast.ToBool so callers read one shape.
            row[ColumnName.IS_NULLABLE] = Cast.ToBool(row[ColumnName.IS_NULLABLE]);
        }

        /// <summary>
        /// Return all the primary keys for a database table
        /// </summary>
        public override DataTable GetPrimaryKeySchema(string pkCatalog, string pkSchema, string pkTable)
        {
            // The fourth restriction picks the index named PRIMARY, which is how MySQL names the
            // primary key index. GetSchema turns "PrimaryKeys" into "IndexColumns".
            DataTable dataTable = GetSchema("PrimaryKeys", new string[] { pkCatalog, pkSchema, pkTable, "PRIMARY" });

            // These renames give the shared column names (ORDINAL, TABLE_SCHEMA, PK_NAME) that
            // callers read for every provider.
            DT.RenameColumn(dataTable.Columns[ColumnName.ORDINAL_POSITION], ColumnName.ORDINAL);
            DT.RenameColumn(dataTable.Columns[ColumnName.INDEX_SCHEMA], ColumnName.TABLE_SCHEMA);
            DT.RenameColumn(dataTable.Columns[ColumnName.INDEX_NAME], ColumnName.PK_NAME);
            DT.AddColumn(dataTable.Columns, ColumnName.INDEX_CATALOG, ColumnName.TABLE_CATALOG, typeof(string), pkCatalog); // attaching defaults because this column was missing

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
            // Order matters: ForeignKeys returns before the provider is called, and PrimaryKeys is
            // renamed before the pass-through. Any other name is passed on unchanged.
            if (schemaType == "ForeignKeys")    // Another MySql special case...
            {
                return GetForeignKeySchema(restrictionValues);
            }
            if (schemaType == "PrimaryKeys")
            {
                schemaType = "IndexColumns";  // Another MySql special case...
            }
            return CastedConnection.GetSchema(schemaType, restrictionValues);
        }

        /// <summary>
        /// restrictionValues must not be null, because Take throws ArgumentNullException on null.
        /// Arrays shorter than three are passed on as they are.
        /// </summary>
        private DataTable GetForeignKeySchema(string[] restrictionValues)
        {
            DataTable dataTable = CastedConnection.GetSchema("Foreign Key Columns", restrictionValues.Take(3).ToArray()); // TABLE_CATALOG was always null in the 4th position of the Schema Array, so just cut to try
            
            // Provider names are mapped onto the shared key shape. Each source column must exist
            // in the provider's result.
            DT.RenameColumn(dataTable.Columns[ColumnName.ORDINAL_POSITION], ColumnName.ORDINAL);
            // TABLE_* name the table holding the foreign key, REFERENCED_* the table it points to.
            DT.RenameColumn(dataTable.Columns[ColumnName.TABLE_CATALOG], ColumnName.FK_TABLE_CATALOG);
            DT.RenameColumn(dataTable.Columns[ColumnName.TABLE_SCHEMA], ColumnName.FK_TABLE_SCHEMA);
            DT.RenameColumn(dataTable.Columns[ColumnName.TABLE_NAME], ColumnName.FK_TABLE_NAME);
            DT.RenameColumn(dataTable.Columns[ColumnName.COLUMN_NAME], ColumnName.FK_COLUMN_NAME);
            DT.RenameColumn(dataTable.Columns[ColumnName.CONSTRAINT_CATALOG], ColumnName.PK_TABLE_CATALOG);
            DT.RenameColumn(dataTable.Columns[ColumnName.REFERENCED_TABLE_SCHEMA], ColumnName.PK_TABLE_SCHEMA);
            DT.RenameColumn(dataTable.Columns[ColumnName.REFERENCED_TABLE_NAME], ColumnName.PK_TABLE_NAME);
            DT.RenameColumn(dataTable.Columns[ColumnName.REFERENCED_COLUMN_NAME], ColumnName.PK_COLUMN_NAME);
            DT.RenameColumn(dataTable.Columns[ColumnName.CONSTRAINT_NAME], ColumnName.FK_NAME);

            DT.AddStringColumn(dataTable.Columns, ColumnName.PK_NAME);                 // MySql doesn't provide this info

            return dataTable;
        }

        #endregion
    }
}
