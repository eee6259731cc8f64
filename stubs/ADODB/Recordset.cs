// Stand-in for the ADODB COM library: ADODB.Recordset, Fields and Field over the rows read from an
// ODBC reader or catalog function, with a forward cursor.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace ADODB
{
	public class Recordset
	{
		internal DataTable Table = new DataTable();
		internal int Position;

		public Recordset()
		{
		}

		internal Recordset( DataTable table )
		{
			Table = table;
		}

		internal Recordset( DbDataReader reader )
		{
			Load( reader );
		}

		void Load( DbDataReader reader )
		{
			for ( int i = 0; i < reader.FieldCount; i++ )
				Table.Columns.Add( reader.GetName( i ), reader.GetFieldType( i ) );
			while ( reader.Read() )
			{
				var values = new object[ reader.FieldCount ];
				reader.GetValues( values );
				Table.Rows.Add( values );
			}
		}

		/// <summary>
		/// Source is the SQL text, run on ActiveConnection.
		/// </summary>
		public void Open( object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options )
		{
			// CursorType, LockType and Options are ignored: all rows are read into memory at once,
			// where ADO opens the cursor type asked for.
			using ( var command = new OdbcCommand( Convert.ToString( Source ), ( ( Connection )ActiveConnection ).Odbc ) )
			using ( var reader = command.ExecuteReader() )
				Load( reader );
		}

		public int RecordCount
		{
			// Always the number of rows read, where ADO gives -1 for a forward-only cursor.
			get { return Table.Rows.Count; }
		}

		public bool EOF
		{
			get { return Position >= Table.Rows.Count; }
		}

		public void MoveNext()
		{
			// ADO raises an error for MoveNext when EOF is already true; this stub just moves
			// further past the end.
			Position++;
		}

		public Fields Fields
		{
			get { return new Fields( this ); }
		}
	}

	public class Fields
	{
		readonly Recordset mRecordset;

		internal Fields( Recordset recordset )
		{
			mRecordset = recordset;
		}

		public int Count
		{
			get { return mRecordset.Table.Columns.Count; }
		}

		/// <summary>
		/// By 0-based position or by name.
		/// </summary>
		public Field this[ object Index ]
		{
			get
			{
				var columns = mRecordset.Table.Columns;
				var column = Index is string ? columns[ ( string )Index ] : columns[ Convert.ToInt32( Index ) ];
				if ( column == null )
					throw new IndexOutOfRangeException( "Item cannot be found in the collection corresponding to the requested name or ordinal." );
				return new Field( mRecordset, column );
			}
		}
	}

	public class Field
	{
		static readonly Dictionary<Type, DataTypeEnum> AdoTypes = new Dictionary<Type, DataTypeEnum>
		{
			{ typeof( bool ), DataTypeEnum.adBoolean }, { typeof( byte ), DataTypeEnum.adUnsignedTinyInt },
			{ typeof( sbyte ), DataTypeEnum.adTinyInt }, { typeof( short ), DataTypeEnum.adSmallInt },
			{ typeof( ushort ), DataTypeEnum.adUnsignedSmallInt }, { typeof( int ), DataTypeEnum.adInteger },
			{ typeof( uint ), DataTypeEnum.adUnsignedInt }, { typeof( long ), DataTypeEnum.adBigInt },
			{ typeof( ulong ), DataTypeEnum.adUnsignedBigInt }, { typeof( float ), DataTypeEnum.adSingle },
			{ typeof( double ), DataTypeEnum.adDouble }, { typeof( decimal ), DataTypeEnum.adNumeric },
			{ typeof( DateTime ), DataTypeEnum.adDBTimeStamp }, { typeof( TimeSpan ), DataTypeEnum.adDBTime },
			{ typeof( Guid ), DataTypeEnum.adGUID }, { typeof( byte[] ), DataTypeEnum.adVarBinary },
			{ typeof( string ), DataTypeEnum.adVarWChar }
		};

		readonly Recordset mRecordset;
		readonly DataColumn mColumn;

		internal Field( Recordset recordset, DataColumn column )
		{
			mRecordset = recordset;
			mColumn = column;
		}

		public string Name
		{
			get { return mColumn.ColumnName; }
		}

		public DataTypeEnum Type
		{
			get { return AdoTypes[ mColumn.DataType ]; }
		}

		/// <summary>
		/// The value in the current row; ADO raises an error at EOF.
		/// </summary>
		public object Value
		{
			get
			{
				if ( mRecordset.EOF )
					throw new InvalidOperationException( "Either BOF or EOF is True, or the current record has been deleted." );
				return mRecordset.Table.Rows[ mRecordset.Position ][ mColumn ];
			}
		}
	}
}
