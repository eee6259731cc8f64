using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Lorrorio.CoreUI;

namespace Lorrorio.Data.Connection
{
    /// <summary>
    /// Firebird specific implementation with the generic AdoConnectionAbstraction 
    /// </summary>
    public class wFirebirdConnection : AdoConnectionAbstraction, IDisposable
    {
        public wFirebirdConnection()
        {
            mConnection = new FbConnection();
        }

        ~wFirebirdConnection()
        {
            // Finalizer path. Passing false tells Dispose not to touch other managed objects.
            Dispose(false);
        }

        private FbConnection CastedConnection
        {
            get
            {
                // The constructor always stores an FbConnection, so this cast holds unless
                // mConnection is replaced with another type.
                return (FbConnection)mConnection;
            }
        }

        /// <summary>
        /// Creates a new Firebird connection for the given connection string
        /// </summary>
        public override DbConnection CreateDbConnection(string connectionSring)
        {
            // Returns a new, unopened connection that is independent of the one this instance
            // wraps.
            return new FbConnection(connectionSring);
        }

        /// <summary>
        /// Creates a data adapter for the given sql on this connection
        /// </summary>
        protected override DbDataAdapter CreateDataAdapter(string sql)
        {
            return new FbDataAdapter(sql, CastedConnection);
        }

        /// <summary>
        /// Create a Command on this connection.
        /// </summary>
        public override object CreateDbCommand()
        {
            // The command is bound to this instance's connection, not a new one.
            return new FbCommand { Connection = CastedConnection};
        }

        /// <summary>
        /// Create a Command on this connection
        /// that also sets the command text.
        /// </summary>
        /// <param name="commandText"></param>
        public override object CreateDbCommand(string commandText)
        {
            return new FbCommand(commandText, CastedConnection);
        }

        /// <summary>
        /// Creates a new Parameter object.
        /// </summary>
        public override DbParameter CreateParameter()
        {
            return new FbParameter();
        }

        /// <summary>
        /// Sets the type of the parameter.
        /// </summary>
        /// <param name="parameter">The DB Parameter object</param>
        /// <param name="paramType">The data type</param>
        internal override void SetCommandParameterType(DbParameter parameter, DbDataType paramType)
        {
            ((FbParameter)parameter).FbDbType = (FbDbType)paramType.ProviderType;
        }

        protected override int GetParameterType(object command, int paramIndex)
        {
            return (int)((FbCommand)command).Parameters[paramIndex].FbDbType;
        }

        protected override void SetCommandParameterValue(object command, int paramIndex, object value)
        {
            ((FbCommand)command).Parameters[paramIndex].Value = value;
        }
    
        #region Typing Information

        public override bool IsIntegerType(int dataType)
        {
            switch ((FbDbType)dataType)
            {
                case FbDbType.SmallInt:
                case FbDbType.Integer:
                case FbDbType.BigInt:
                    return true;
                default:
                    return false;
            }
        }

        public override bool IsNumericType(int dataType)
        {
            var type = (FbDbType)dataType;

            // Integer types count as numeric too.
            return type == FbDbType.Decimal || 
                   type == FbDbType.Double   || 
                   type == FbDbType.Float    || 
                   type == FbDbType.Numeric  || 
                   IsIntegerType(dataType);
        }

        public override bool IsTextType(int dataType)
        {
            switch ((FbDbType)dataType)
            {
                case FbDbType.Char:
                case FbDbType.VarChar:
                case FbDbType.Text:
                    return true;
                default:
                    return false;
            }
        }

        public override bool IsDateTimeType(int dataType)
        {
            return IsDateType(dataType) || IsTimeType(dataType) || IsTimeStampType(dataType);
        }

        public override bool IsDateType(int dataType)
        {
            return dataType == (int)FbDbType.Date;
        }

        public override bool IsTimeType(int dataType)
        {
            return dataType == (int)FbDbType.Time;
        }

        public override bool IsTimeStampType(int dataType)
        {
            return dataType == (int)FbDbType.TimeStamp;
        }
        
        public override bool IsBooleanType(int dataType)
        {
            return dataType == (int)FbDbType.Boolean;
        }

        /// <summary>
        /// Always false, so callers never take a currency path for Firebird columns.
        /// </summary>
        public override bool IsCurrencyType(int dataType)
        {
            return false;
        }

        public override bool IsSingleType(int dataType)
        {
            return dataType == (int)FbDbType.Float;
        }

        public override bool IsWCharType(int dataType)
        {
            return false;
        }

        public override bool IsGuidType(int dataType)
        {
            return dataType == (int)FbDbType.Guid;
        }

        public override bool IsBlobbyType(int dataType)
        {
            // Binary is what GetXColSchemaDataType gives every blob column, so all schema blob
            // columns count as blobby. Text does not.
            return dataType == (int)FbDbType.Array ||
                   dataType == (int)FbDbType.Binary;
        }

        /// <summary>
        /// Always false. Long text is not told apart from other types here.
        /// </summary>
        public override bool IsLongVarChar(int dataType)
        {
            return false;
        }

        public override bool IsLongVarWChar(int dataType)
        {
            return false;
        }

        public override int VarCharType
        {
            get { return (int)FbDbType.VarChar; }
        }

        /// <summary>
        /// The dataType number for the "Yes/No" type field
        /// </summary>
        public override int BooleanType
        {
            get { return (int)FbDbType.Boolean; }
        }

        public override int IntegerType
        {       
            get { return (int)FbDbType.Integer; }
        }

        public override string GetDescription(int dataType)
        {
            // Gives the FbDbType member name. A value with no member gives its number as text.
            return ((FbDbType)dataType).ToString();
        }

        #endregion

        #region metadata requests

        public override DataTable GetColumnsSchema(string catalogName, string schemaName, string tableName)
        {
            var columnSchema = base.GetColumnsSchema(catalogName,schemaName,tableName);
            return NormalizedColumnSchemaDT(columnSchema);
        }

        /// <summary>
        /// Changes the given table in place and returns that same instance. Throws
        /// NullReferenceException if the base schema has no COLUMN_SIZE column.
        /// </summary>
        private DataTable NormalizedColumnSchemaDT(DataTable columnSchema)
        {
            // Normalize some differences between Firebird and other ADO providers
            columnSchema.Columns["COLUMN_SIZE"].ColumnName = "CHARACTER_MAXIMUM_LENGTH";

            //Make new columns
            columnSchema.Columns.Add("COLUMN_FLAGS", typeof(int));
            
            // COLUMN_FLAGS is added with no value in any row and is not filled here.
            SetDataTypeAndIsLongFlag(columnSchema);
          
            return columnSchema;
        }

        // Firebird returns the sql type as "COLUMN_DATA_TYPE".  Convert this to an int data type, and set it to the native "FbDbType".
        // We will map these back to generic flags in the "LoadDataModelFromConnection" process
        private void SetDataTypeAndIsLongFlag(DataTable columnSchema)
        {
            columnSchema.Columns.Add("DATA_TYPE", typeof(int));

            // One bad row stops the loop. The error is reported and then passed on to the caller.
            try
            {
                foreach (DataRow row in columnSchema.Rows)
                {
                    // Throws for a type name with no FbDbType match; see GetXColSchemaDataType.
                    FbDbType dataType = GetXColSchemaDataType(row);

                    row["DATA_TYPE"] = dataType;

                    // translate the "IS_LONG" flag.  Every blob column is treated as long.
                    row["IS_LONG"] = dataType == FbDbType.Binary;
                }
            }
            catch (Exception eXcept)
            {
                Messaging.DeveloperAlert(eXcept);
                throw;
            }

        }

        // transform db type names into our expected enum member names
        private FbDbType GetXColSchemaDataType(DataRow row)
        {
            string columnDataTypeName = Convert.ToString(row["COLUMN_DATA_TYPE"]);

            switch (columnDataTypeName)
            {
                // These names contain spaces or differ from any FbDbType member, so they are
                // mapped by hand before falling back to Enum.Parse.
                case "double precision" : return FbDbType.Double;                
                case "blob"             : 
                case "blob sub_type 1"  : return FbDbType.Binary;
                case "time with time zone"      : return FbDbType.TimeTZ;
                case "timestamp with time zone" : return FbDbType.TimeStampTZ;
                case "decfloat"         : return FbDbType.Dec34;

                default:
                    // Names are matched to FbDbType members ignoring case, so "integer" becomes
                    // FbDbType.Integer. A name with no matching member throws ArgumentException,
                    // which ends the loop in SetDataTypeAndIsLongFlag.
                    return (FbDbType)Enum.Parse(typeof(FbDbType), columnDataTypeName, true);
            }
        }

        public override DataTable GetPrimaryKeySchema(string pkCatalog, string pkSchema, string pkTable)
        {
            DataTable pkSchemaTable = base.GetPrimaryKeySchema(pkCatalog, pkSchema, pkTable);
            // Renamed so callers can read the key position under the same column name as with
            // other providers.
            pkSchemaTable.Columns["ORDINAL_POSITION"].ColumnName = "ORDINAL";
            return pkSchemaTable;
        }
        
        protected override DataTable GetSchema(string schemaType, string[] restrictionValues = null) 
        {
            // A null restrictionValues requests the schema with no filter. Firebird's foreign keys
            // take table restrictions only (the table holding the key), not both sides.
            if (schemaType == SchemaType.ForeignKeys)
                restrictionValues = restrictionValues.Take(3).ToArray();
            return CastedConnection.GetSchema(schemaType, restrictionValues);
        }
        
        #endregion
    }
}
