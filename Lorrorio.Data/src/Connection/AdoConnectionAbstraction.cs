/*
 * Implements the provider-neutral connection contract on top of one ADO.NET DbConnection held in
 * mConnection. Creating connections, parameters, adapters and schema tables is left to abstract
 * members that each provider's subclass supplies. Queries run either through a data adapter built
 * from SQL text or through DbCommand objects that arrive as plain object and are cast back, so
 * callers must pass commands this connection created. Schema lookups turn empty name parts into
 * null restrictions and call GetSchema with a SchemaType collection name. Dispose clears the
 * password, closes the connection if it is open and sets mConnection to null.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Lorrorio.Core;

namespace Lorrorio.Data.Connection
{
	/// <summary>
	/// DbConnectionAbstraction wrapper around ADO.NET
	/// </summary>
	public abstract class AdoConnectionAbstraction : DbConnectionAbstraction
	{
		/// <summary>
		/// Collection names passed to GetSchema as its first argument; the restriction arrays built
		/// below are positional, with the catalog first.
		/// </summary>
		protected class SchemaType
		{
			public const string Tables = "Tables";
			public const string Columns = "Columns";
			public const string PrimaryKeys = "PrimaryKeys";
			public const string Indexes = "Indexes";
			public const string ForeignKeys = "ForeignKeys";
		}

		/// <summary>
		/// The provider connection that every member reads. Nothing in this class creates it, so a
		/// subclass must assign it before any member is used; Dispose sets it to null.
		/// </summary>
		protected DbConnection mConnection;
		#region database operation handlers

		public abstract DbConnection CreateDbConnection( string connectionSring );

		public abstract DbParameter CreateParameter();

		/// <summary>
		/// Internal, so only subclasses in this assembly can map a DbDataType to the provider's own
		/// parameter type. AddCommandParameter calls it on each new parameter.
		/// </summary>
		internal abstract void SetCommandParameterType( DbParameter parameter, DbDataType paramType );

		/// <summary>
		/// Used by GetDT(string) to fill a table and by UpdateDatabaseEx to write changes back.
		/// </summary>
		protected abstract DbDataAdapter CreateDataAdapter( string sql );
		#endregion

		#region Core schema methods

		/// <summary>
		/// Takes a SchemaType name and positional restrictions. A null entry places no filter on
		/// that position, which is why the public schema methods turn empty strings into null.
		/// </summary>
		protected abstract DataTable GetSchema( string schemaType, string[] restrictionValues = null );

		#endregion Core schema methods

		#region Dispose
		/// <summary>
		/// With dispose true, it clears the stored password, closes the connection only if it is
		/// still open, and drops the reference. With false, nothing is released here.
		/// </summary>
		protected override void Dispose( bool dispose )
		{
			if ( dispose )
			{
				Password = null;
				if ( mConnection.State == ConnectionState.Open )
				{
					mConnection.Close();
				}
				mConnection = null;
			}
		}
		#endregion Dispose

		#region DbConnectionAbstraction Members
		#region ActiveConnection
		public override object ActiveConnection
		{
			get { return mConnection; }
		}
		#endregion ActiveConnection

		#region public properties
		public override string Database
		{
			get; protected set;
		}

		public override string UserName
		{
			get; protected set;
		}

		public override string Password
		{
			get; protected set;
		}

		public override object AdditionalInformation
		{
			get; protected set;
		}

		public override bool IsConnected
		{
			get { return mConnection.State == ConnectionState.Open; }
		}

		public override string ConnectionString
		{
			set { mConnection.ConnectionString = value; }
		}
		#endregion public properties

		#region connection state
		public override int ActiveConnectionState
		{
			// Returns the ConnectionState flags as an int, for example 1 for Open and 0 for
			// Closed, so callers can check the state without the ADO.NET enum.
			get { return ( int )mConnection.State; }
		}

		public override void Open()
		{
			mConnection.Open();
		}

		public override void Close()
		{
			mConnection.Close();
		}

		public override bool IsOpen
		{
			get { return ( mConnection.State == ConnectionState.Open ); }
		}
		#endregion connection state

		#region operations
		/// <summary>
		/// Executes the command and loads every row the reader returns into a new table; the
		/// columns follow the reader's result shape.
		/// </summary>
		public override DataTable GetDT( object command )
		{
			DataTable dt = new DataTable();
			dt.Load( ( ( DbCommand )command ).ExecuteReader() );
			return dt;
		}

		/// <summary>
		/// Fills a new table through a data adapter built for the SQL text. On failure, the
		/// exception is logged with the SQL and rethrown unchanged, so the caller still sees the
		/// original error.
		/// </summary>
		public override DataTable GetDT( string sql )
		{
			try
			{
				DataTable dt = new DataTable();
				CreateDataAdapter( sql ).Fill( dt );
				return dt;
			}
			catch ( Exception ex )
			{
				Log.Exception( ex, "sql", sql );
				throw;
			}
		}

		/// <summary>
		/// Copies at most offset rows from the start of the result: the loop stops once offset rows
		/// have been copied. For example, offset 3 over a 10-row result yields rows 1 to 3, and
		/// offset 0 yields an empty table that still has columns. Errors are logged with the SQL
		/// and swallowed, so whatever was built so far is returned.
		/// </summary>
		public override DataTable GetDT( string sql, int offset )
		{
			DataTable dt = new DataTable();
			try
			{
				using ( DbCommand command = (DbCommand)CreateDbCommand( sql ) )
				{
					using ( DbDataReader reader = command.ExecuteReader() )
					{
						if ( !reader.HasRows )
						{
							// With no rows, the returned table has no columns at all, unlike the
							// zero-limit case, which keeps the columns from the schema.
							return dt;
						}
						int index = 0;
						// Columns come from the reader's schema table, replacing the empty table
						// created above.
						dt = InitResultTable( reader.GetSchemaTable() );
						while ( reader.Read() )
						{
							if ( index >= offset )
							{
								break;
							}
							DataRow row = dt.Rows.Add();
							foreach ( DataColumn column in dt.Columns )
							{
								// Copies values by column name, matching the columns that
								// InitResultTable created.
								row[ column.ColumnName ] = reader[ column.ColumnName ];
							}
							index ++;
						}
					}
				}
			}
			catch ( Exception ex )
			{
				Log.Exception( ex, "sql", sql );
			}
			return dt;
		}

		/// <summary>
		/// Builds an empty table with one column per schema-table row, named by ColumnName and
		/// typed by resolving the DataType entry's type name. A name seen earlier is skipped, so
		/// the first occurrence of a duplicate name decides that column's type.
		/// </summary>
		static DataTable InitResultTable( DataTable schemaTable )
		{
			DataTable dt = new DataTable();
			// Proceed with the query and pull all fields
			foreach ( DataRow row in schemaTable.Rows )
			{
				string columnName = row[ "ColumnName" ].ToString();
				if ( !dt.Columns.Contains( columnName ) )
					dt.Columns.Add( columnName, Type.GetType( row[ "DataType" ].ToString() ) );
			}
			return dt;
		}


		public override void AddCommandParameter( object command, DbDataType paramType )
		{
			// The subclass sets the parameter's type from the DbDataType before it is appended, so
			// parameters end up in the order they were added.
			DbParameter parameter = CreateParameter();
			SetCommandParameterType( parameter, paramType );
			( ( DbCommand )command ).Parameters.Add( parameter );
		}

		public override void AddCommandParameter( object command, string paramName, int dataType, int size )
		{
		}

		public override void AddCommandParameter( object command, string paramName, int dataType, int size, bool isInputType, bool isNullable )
		{
		}

		public override void RemoveParameterAt( object command, int paramIndex )
		{
			( ( DbCommand )command ).Parameters.RemoveAt( paramIndex );
		}

		public override void SetCommandType( object command, CommandType value )
		{
			( ( DbCommand )command ).CommandType = value;
		}

		public override void SetCommandText( object command, string sql )
		{
			( ( DbCommand )command ).CommandText = sql;
		}

		public override object ExecuteScalar( object command, string column )
		{
			return ( ( DbCommand )command ).ExecuteScalar();
		}

		public override object ExecuteReader( object command )
		{
			return ( ( DbCommand )command ).ExecuteReader();
		}

		public override bool HasRows( object reader )
		{
			return ( ( DbDataReader )reader ).HasRows;
		}

		public override int FieldCount( object reader )
		{
			return ( ( DbDataReader )reader ).FieldCount;
		}

		public override bool Read( object reader )
		{
			return ( ( DbDataReader )reader ).Read();
		}

		public override DataTable GetSchemaTable( object reader )
		{
			return ( ( DbDataReader )reader ).GetSchemaTable();
		}

		public override object GetValue( object reader, string name )
		{
			return ( ( DbDataReader )reader )[ name ];
		}

		public override void GetValues( object reader, Object[] values )
		{
			( ( DbDataReader )reader ).GetValues( values );
		}
		#endregion operations

		#region Update
		/// <summary>
		/// Writes the pending changes through a data adapter for sql, then accepts changes on the
		/// matching rows of the full table so they stop showing as pending. It returns Success
		/// whenever Update does not throw.
		/// </summary>
		protected override ReturnCode UpdateDatabaseEx( string sql, DataTable table, DataTable changes )
		{
			using ( DbDataAdapter dataAdapter = CreateDataAdapter( sql ) )
			{
				// Only rows in a state that was sent are settled; Update accepts changes, so read them first.
				var sent = changes.Rows.Cast<DataRow>().Aggregate( ( DataRowState )0, ( s, r ) => s | r.RowState );
				dataAdapter.Update( changes );
				// For example, if changes holds only Added and Modified rows, sent is
				// Added|Modified, so those rows in table are accepted while a Deleted row there
				// stays pending. If changes is empty, sent is 0 and no row is accepted. ToArray
				// takes a snapshot first, because accepting a deleted row removes it from the Rows
				// collection being walked.
				foreach ( DataRow row in table.Rows.Cast<DataRow>().Where( r => ( r.RowState & sent ) != 0 ).ToArray() )
					row.AcceptChanges();
			}
			return ReturnCode.Success;
		}

		#endregion Update

		#region SQL DML/DDL
		public override int ExecuteNonQuery( string sql, string description, bool traceSQL = true )
		{
			using ( DbCommand command = ( DbCommand )CreateDbCommand( sql, description, traceSQL ) )
			{
				try
				{
					return command.ExecuteNonQuery();
				}
				catch ( Exception )
				{
					throw;
				}
			}
		}
		#endregion SQL DML/DDL

		#region Schema
		#region Foreign Keys
		public override DataTable GetForeignKeySchema( string leftCatalog, string leftSchema, string leftTable, string rightCatalog, string rightSchema, string rightTable )
		{
			// Empty catalogs and schemas become null so they do not filter; the two table names
			// pass through as given. For example, ('', 'dbo', 'Orders', '', 'dbo', 'Customers')
			// becomes {null, 'dbo', 'Orders', null, 'dbo', 'Customers'}.
			leftSchema = string.IsNullOrEmpty( leftSchema ) ? null : leftSchema;
			leftCatalog = string.IsNullOrEmpty( leftCatalog ) ? null : leftCatalog;
			rightSchema = string.IsNullOrEmpty( rightSchema ) ? null : rightSchema;
			rightCatalog = string.IsNullOrEmpty( rightCatalog ) ? null : rightCatalog;
			return GetSchema( SchemaType.ForeignKeys,
				new string[] { leftCatalog, leftSchema, leftTable, rightCatalog, rightSchema, rightTable } );
		}
		#endregion Foreign Keys

		#region Primary Keys
		public override DataTable GetPrimaryKeySchema( string pkCatalog, string pkSchema, string pkTable )
		{
			pkSchema = string.IsNullOrEmpty( pkSchema ) ? null : pkSchema;
			pkCatalog = string.IsNullOrEmpty( pkCatalog ) ? null : pkCatalog;
			return GetSchema( SchemaType.PrimaryKeys,
				  new string[] { pkCatalog, pkSchema, pkTable } );
		}
		#endregion Primary Keys

		#region Indexes
		public override DataTable GetIndexesSchema( string tableName )
		{
			// Only the table position is restricted; catalog and schema are null in every call.
			return GetSchema( SchemaType.Indexes, new string[] { null, null, tableName } );
		}
		#endregion Indexes

		#region Columns
		public override DataTable GetColumnsSchema( string catalogName, string schemaName, string tableName )
		{
			schemaName = string.IsNullOrEmpty( schemaName ) ? null : schemaName;
			catalogName = string.IsNullOrEmpty( catalogName ) ? null : catalogName;
			DataTable schema = GetSchema( SchemaType.Columns,
								  new string[] { catalogName, schemaName, tableName } );
			// The new bool column gets no value in any existing row, so callers see DBNull until
			// they fill it.
			schema.Columns.Add( Sch.IsLong, typeof( Boolean ) );	//a memo field, for example
			return schema;
		}
		#endregion Columns

		#region Tables
		public override DataTable GetTablesSchema( string catalogName, string schemaName, string tableName, string type )
		{
			// Unlike the other schema methods, all four restrictions, including the table name and
			// table type, are turned from empty to null.
			return GetSchema( SchemaType.Tables,
				  new string[] { 
								string.IsNullOrEmpty(catalogName) ? null : catalogName, 
				                string.IsNullOrEmpty(schemaName)  ? null : schemaName ,
				                string.IsNullOrEmpty(tableName) ? null : tableName,
				                string.IsNullOrEmpty(type) ? null : type
							} );
		}
		#endregion Tables
		#endregion Schema		
		#endregion DbConnectionAbstraction Members
	}
}
