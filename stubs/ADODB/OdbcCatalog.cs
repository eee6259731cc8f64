// Stand-in for the ADODB COM library: the schema rowsets of Connection.OpenSchema, read from the
// ODBC catalog functions (SQLTables, SQLColumns, SQLStatistics, SQLPrimaryKeys, SQLForeignKeys) as
// the ODBC provider does; System.Data.Odbc offers no call for keys, and under mono none for the rest.
// Column names are given the OLE DB rowset names; DATA_TYPE becomes an ADO DataTypeEnum value.
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ADODB
{
	internal static class OdbcCatalog
	{
		const string Lib = "odbc32.dll";	// mono maps it to unixODBC's libodbc.so.2
		const short EnvHandle = 1, DbcHandle = 2, StmtHandle = 3, NullTerminated = -3, CharW = -8;

		[DllImport( Lib )] static extern short SQLAllocHandle( short type, IntPtr input, out IntPtr output );
		[DllImport( Lib )] static extern short SQLSetEnvAttr( IntPtr env, int attribute, IntPtr value, int length );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLDriverConnectW( IntPtr dbc, IntPtr window, string connection, short length, IntPtr outConnection, short outMax, out short outLength, ushort completion );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLTablesW( IntPtr stmt, string c, short cl, string s, short sl, string t, short tl, string type, short typel );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLColumnsW( IntPtr stmt, string c, short cl, string s, short sl, string t, short tl, string column, short columnl );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLStatisticsW( IntPtr stmt, string c, short cl, string s, short sl, string t, short tl, ushort unique, ushort reserved );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLPrimaryKeysW( IntPtr stmt, string c, short cl, string s, short sl, string t, short tl );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLForeignKeysW( IntPtr stmt, string pc, short pcl, string ps, short psl, string pt, short ptl, string fc, short fcl, string fs, short fsl, string ft, short ftl );
		[DllImport( Lib )] static extern short SQLNumResultCols( IntPtr stmt, out short count );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLDescribeColW( IntPtr stmt, ushort column, StringBuilder name, short max, out short length, out short type, out IntPtr size, out short digits, out short nullable );
		[DllImport( Lib )] static extern short SQLFetch( IntPtr stmt );
		[DllImport( Lib )] static extern short SQLGetData( IntPtr stmt, ushort column, short type, byte[] buffer, IntPtr length, out IntPtr indicator );
		[DllImport( Lib, CharSet = CharSet.Unicode )] static extern short SQLGetDiagRecW( short type, IntPtr handle, short record, StringBuilder state, out int native, StringBuilder message, short max, out short length );
		[DllImport( Lib )] static extern short SQLDisconnect( IntPtr dbc );
		[DllImport( Lib )] static extern short SQLFreeHandle( short type, IntPtr handle );

		// ODBC SQL type codes to the ADO types the ODBC provider reports for them.
		static readonly Dictionary<int, DataTypeEnum> AdoTypes = new Dictionary<int, DataTypeEnum>
		{
			{ 1, DataTypeEnum.adChar }, { 12, DataTypeEnum.adVarChar }, { -1, DataTypeEnum.adLongVarChar },
			{ -8, DataTypeEnum.adWChar }, { -9, DataTypeEnum.adVarWChar }, { -10, DataTypeEnum.adLongVarWChar },
			{ 2, DataTypeEnum.adNumeric }, { 3, DataTypeEnum.adNumeric }, { 4, DataTypeEnum.adInteger },
			{ 5, DataTypeEnum.adSmallInt }, { 6, DataTypeEnum.adDouble }, { 7, DataTypeEnum.adSingle },
			{ 8, DataTypeEnum.adDouble }, { -5, DataTypeEnum.adBigInt }, { -6, DataTypeEnum.adTinyInt },
			{ -7, DataTypeEnum.adBoolean }, { -2, DataTypeEnum.adBinary }, { -3, DataTypeEnum.adVarBinary },
			{ -4, DataTypeEnum.adLongVarBinary }, { 91, DataTypeEnum.adDBDate }, { 92, DataTypeEnum.adDBTime },
			{ 93, DataTypeEnum.adDBTimeStamp }, { -11, DataTypeEnum.adGUID }
		};

		public static DataTable Read( string connectionString, SchemaEnum schema, object[] restrictions )
		{
			var r = new string[ 6 ];
			for ( int i = 0; i < r.Length && restrictions != null && i < restrictions.Length; i++ )
				r[ i ] = restrictions[ i ] == null ? null : Convert.ToString( restrictions[ i ] );
			IntPtr env, dbc = IntPtr.Zero, stmt = IntPtr.Zero;
			SQLAllocHandle( EnvHandle, IntPtr.Zero, out env );
			try
			{
				SQLSetEnvAttr( env, 200, new IntPtr( 3 ), 0 );	// SQL_ATTR_ODBC_VERSION = SQL_OV_ODBC3
				SQLAllocHandle( DbcHandle, env, out dbc );
				short length;
				// Each call opens a connection of its own from the connection string, so the
				// rowset is read outside the session of the Connection that asked for it, unlike
				// ADO, which reads it on that connection.
				Check( SQLDriverConnectW( dbc, IntPtr.Zero, connectionString, NullTerminated, IntPtr.Zero, 0, out length, 0 ), DbcHandle, dbc );
				SQLAllocHandle( StmtHandle, dbc, out stmt );
				switch ( schema )
				{
					case SchemaEnum.adSchemaTables:
						Check( SQLTablesW( stmt, r[ 0 ], L( r[ 0 ] ), r[ 1 ], L( r[ 1 ] ), r[ 2 ], L( r[ 2 ] ), r[ 3 ], L( r[ 3 ] ) ), StmtHandle, stmt );
						break;
					case SchemaEnum.adSchemaColumns:
						Check( SQLColumnsW( stmt, r[ 0 ], L( r[ 0 ] ), r[ 1 ], L( r[ 1 ] ), r[ 2 ], L( r[ 2 ] ), r[ 3 ], L( r[ 3 ] ) ), StmtHandle, stmt );
						break;
					case SchemaEnum.adSchemaIndexes:
						Check( SQLStatisticsW( stmt, r[ 0 ], L( r[ 0 ] ), r[ 1 ], L( r[ 1 ] ), r[ 2 ], L( r[ 2 ] ), 1, 0 ), StmtHandle, stmt );	// SQL_INDEX_ALL
						break;
					case SchemaEnum.adSchemaPrimaryKeys:
						Check( SQLPrimaryKeysW( stmt, r[ 0 ], L( r[ 0 ] ), r[ 1 ], L( r[ 1 ] ), r[ 2 ], L( r[ 2 ] ) ), StmtHandle, stmt );
						break;
					case SchemaEnum.adSchemaForeignKeys:
						Check( SQLForeignKeysW( stmt, r[ 0 ], L( r[ 0 ] ), r[ 1 ], L( r[ 1 ] ), r[ 2 ], L( r[ 2 ] ), r[ 3 ], L( r[ 3 ] ), r[ 4 ], L( r[ 4 ] ), r[ 5 ], L( r[ 5 ] ) ), StmtHandle, stmt );
						break;
				}
				var table = ReadResult( stmt );
				if ( schema == SchemaEnum.adSchemaColumns )
				{
					table.Columns.Add( "COLUMN_FLAGS", typeof( int ) );
					foreach ( DataRow row in table.Rows )
					{
						var type = AdoTypes[ ( int )row[ "DATA_TYPE" ] ];
						row[ "DATA_TYPE" ] = ( int )type;
						// Only the ISLONG bit is ever set here, while the OLE DB COLUMNS rowset
						// also carries other flags, such as those for nullable and writable
						// columns.
						row[ "COLUMN_FLAGS" ] = type == DataTypeEnum.adLongVarChar || type == DataTypeEnum.adLongVarWChar || type == DataTypeEnum.adLongVarBinary ? 0x80 : 0;	// DBCOLUMNFLAGS_ISLONG
					}
				}
				return table;
			}
			finally
			{
				if ( stmt != IntPtr.Zero ) SQLFreeHandle( StmtHandle, stmt );
				if ( dbc != IntPtr.Zero ) { SQLDisconnect( dbc ); SQLFreeHandle( DbcHandle, dbc ); }
				SQLFreeHandle( EnvHandle, env );
			}
		}

		static short L( string value )
		{
			return value == null ? ( short )0 : NullTerminated;
		}

		static void Check( short rc, short type, IntPtr handle )
		{
			if ( rc == 0 || rc == 1 )
				return;
			var state = new StringBuilder( 6 );
			var message = new StringBuilder( 1024 );
			int native;
			short length;
			SQLGetDiagRecW( type, handle, 1, state, out native, message, ( short )message.Capacity, out length );
			throw new InvalidOperationException( "[" + state + "] " + message );
		}

		/// <summary>
		/// Small and plain integers are read as int, everything else as text.
		/// </summary>
		static DataTable ReadResult( IntPtr stmt )
		{
			var table = new DataTable();
			short count;
			SQLNumResultCols( stmt, out count );
			for ( ushort i = 1; i <= count; i++ )
			{
				var name = new StringBuilder( 256 );
				short length, type, digits, nullable;
				IntPtr size;
				SQLDescribeColW( stmt, i, name, ( short )name.Capacity, out length, out type, out size, out digits, out nullable );
				string columnName = Regex.Replace( Regex.Replace( name.ToString(), "^(PK|FK)(TABLE|COLUMN)_", "$1_$2_" ), "_CAT$|_SCHEM$", m => m.Value == "_CAT" ? "_CATALOG" : "_SCHEMA" );
				// ODBC fills COLUMN_SIZE for every type, a number's precision too, so
				// CHARACTER_MAXIMUM_LENGTH gets a value for numeric columns, where OLE DB leaves
				// it null for types that are not text or binary.
				columnName = columnName == "KEY_SEQ" ? "ORDINAL" : columnName == "COLUMN_SIZE" ? "CHARACTER_MAXIMUM_LENGTH" : columnName;
				// Only SQL_INTEGER and SQL_SMALLINT columns become int, so every other column
				// comes back as text, where the provider gives typed values; names such as REMARKS
				// also stay ODBC ones, where OLE DB says DESCRIPTION.
				table.Columns.Add( columnName, type == 4 || type == 5 ? typeof( int ) : typeof( string ) );
			}
			var buffer = new byte[ 8192 ];
			while ( SQLFetch( stmt ) == 0 )
			{
				var row = table.NewRow();
				for ( ushort i = 1; i <= count; i++ )
				{
					IntPtr indicator;
					SQLGetData( stmt, i, CharW, buffer, new IntPtr( buffer.Length ), out indicator );
					if ( indicator.ToInt64() >= 0 )
					{
						string text = Encoding.Unicode.GetString( buffer, 0, ( int )Math.Min( indicator.ToInt64(), buffer.Length - 2 ) );
						row[ i - 1 ] = table.Columns[ i - 1 ].DataType == typeof( int ) ? ( object )int.Parse( text ) : text;
					}
				}
				table.Rows.Add( row );
			}
			return table;
		}
	}
}
