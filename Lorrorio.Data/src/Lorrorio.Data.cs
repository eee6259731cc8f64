/*
 * Provides provider-neutral command and reader handles that hold the provider's objects as plain
 * object and forward their operations to a DbConnectionAbstraction, which does the casting and the
 * work. A DataCommand is created from a connection and configured through its properties and
 * parameter methods. It is then either run directly or turned into a DataReader, which executes
 * the command as soon as it is built. Alongside these are connection arguments with a log-ready
 * view, a wrapper that asks the connection to classify a provider type code, a mapper from SQL
 * Server login exceptions to user-facing messages, and schema column names with key helpers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FirebirdSql.Data.FirebirdClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Data.Connection;
using Lorrorio.Data.Resources;
using MySql.Data.MySqlClient;
using System.Data.Common;

namespace Lorrorio.Data
{
	public class DataCommand
	{
		/// <summary>
		/// The provider command created by the connection. It is only passed back to that same
		/// connection, which casts it to its own command type.
		/// </summary>
		private object mCommand;
		private DbConnectionAbstraction mConnection;

		/// <summary>
		/// Mirrors of the values last set through CommandType and CommandText. Writing these fields
		/// directly changes only the mirror, not the command the connection holds.
		/// </summary>
		public CommandType mCommandType;
		public string mCommandText;

		public DataCommand( DbConnectionAbstraction connection )
		{
			mConnection = connection;
			mCommand = connection.CreateDbCommand();
		}

		/// <summary>
		/// The text goes straight into the provider command, so CommandText here reads null until
		/// the property is set, and ParameterCount then reports 0.
		/// </summary>
		public DataCommand( string commandText, DbConnectionAbstraction connection )
		{
			mConnection = connection;
			mCommand = connection.CreateDbCommand( commandText );
		}

		public CommandType CommandType
		{
			get { return mCommandType; }
			set
			{
				mCommandType = value;
				// Each set is pushed to the provider command at once, so the property and the
				// command stay in step.
				mConnection.SetCommandType( mCommand, mCommandType );
			}
		}

		public string CommandText
		{
			get { return mCommandText; }
			set
			{
				mCommandText = value;
				mConnection.SetCommandText( mCommand, mCommandText );
			}
		}

		public void AddParameter( DbDataType paramType )
		{
			mConnection.AddCommandParameter( mCommand, paramType );
		}	

		public object ExecuteScalar( string column )
		{
			return mConnection.ExecuteScalar( mCommand, column );
		}

		/// <summary>
		/// Each call builds a new DataReader, which executes the command again.
		/// </summary>
		public DataReader ExecuteReader()
		{
			return new DataReader( mCommand, mConnection );
		}

		/// <summary>
		/// Failures are always logged as warnings, and successes only while State.IsTracing is set.
		/// Any exception from logging is swallowed, and the code passed in is returned unchanged,
		/// so callers can log and return in one expression.
		/// </summary>
		public ReturnCode Trace( ReturnCode returnCode )
		{
			if ( returnCode != ReturnCode.Success )
			{
				try
				{
					Log.Warning( returnCode, "CommandText", CommandText, "CommandType", CommandType, "ParameterCount", ParameterCount );
				}
				catch
				{
				}
			}
			else if ( State.IsTracing )
			{
				try
				{
					Log.Trace( returnCode, "CommandText", CommandText, "CommandType", CommandType, "ParameterCount", ParameterCount );
				}
				catch
				{
				}
			}
			return returnCode;
		}

		public int ParameterCount
		{
			get
			{
				try
				{
					// Counts every '?' character in the text as a positional parameter; for
					// example, 'where a = ? and b = ?' gives 2. A null text throws inside Count
					// and yields 0.
					return CommandText.Count( character => character == '?' );
				}
				catch
				{
					return 0;
				}
			}
		}

		public ReturnCode SetParameterValue( int paramIndex, object value, ref object result )
		{
			return mConnection.SetCommandParameterValue( mCommand, paramIndex, value, ref result );
		}

		/// <summary>
		/// The difference between calling this method and calling ExecuteReader().HasRows or calling ExecuteReader().GetSchemaTable(), 
		/// followed each time by ExecuteReader() is that this method uses a single connection and a single reader
		/// </summary>
		/// <returns>A table containing the results of the query</returns>
		public DataTable GetDT()
		{
			return mConnection.GetDT( mCommand );
		}

		public void AddParameter( string paramName, int dataType, int size )
		{
			mConnection.AddCommandParameter( mCommand, paramName, dataType, size );
		}

		public void AddParameter( string paramName, int dataType, int size, bool isInputType, bool isNullable )
		{
			mConnection.AddCommandParameter( mCommand, paramName, dataType, size, isInputType, isNullable );
		}

		public void RemoveParameterAt( int paramIndex )
		{
			mConnection.RemoveParameterAt( mCommand, paramIndex );
		}
	}

	public class DataReader
	{
		private object mReader;
		private DbConnectionAbstraction mConnection;

		/// <summary>
		/// Building a DataReader is what runs the query; the members below only read from the
		/// resulting provider reader.
		/// </summary>
		public DataReader( object command, DbConnectionAbstraction connection )
		{
			mConnection = connection;
			mReader = mConnection.ExecuteReader( command );
		}

		public bool HasRows
		{
			get { return mConnection.HasRows( mReader ); }
		}

		public int FieldCount
		{
			get { return mConnection.FieldCount( mReader ); }
		}

		public DataTable GetSchemaTable()
		{
			return mConnection.GetSchemaTable( mReader );
		}

		public bool Read()
		{
			return mConnection.Read( mReader );
		}

		public object this[ string colName ]
		{
			get { return mConnection.GetValue( mReader, colName ); }
		}

		public void GetValues( object[] values )
		{
			mConnection.GetValues( mReader, values );
		}
	}

	public class DbConnectArgs
	{
		public string Database;
		public string UserName = null;
		public string Password = null;
		public object AdditionalInformation;

		public DbConnectArgs()
		{
		}

		public DbConnectArgs( string database, string userName, string password )
		{
			Database = database;
			UserName = userName;
			Password = password;
		}

		public DbConnectArgs( string database, string userName, string password, object additionalInfo )
			: this( database, userName, password )
		{
			AdditionalInformation = additionalInfo;
		}

		/// <summary>
		/// Flattened name/value pairs for the logging calls: "Database", value,
		/// "AdditionalInformation", value, and so on. The value after "Password" is what the Str
		/// helper returns for the stored password, not the raw field.
		/// </summary>
		public object[] MemberState
		{
			get
			{
				return new[] { "Database", Database, "AdditionalInformation", AdditionalInformation, "UserName", UserName, "Password", Str.ObfuscatePassword( Password ) };
			}
		}
	}

	/// <summary>
	/// Abstraction that wraps an ADO parameter and its DbType...which we need
	/// because different ADO connections have different AddWithValue and Add methods that don't conform to an interface
	/// </summary>
	public class DbDataType
	{
		/// <summary>
		/// The connection whose type checks answer each classification property below for the
		/// provider code; only that connection knows what the code means.
		/// </summary>
		private DbConnectionAbstraction mDb;
		private int mProviderDataType;

		public DbDataType( DbConnectionAbstraction db, int dataType )
		{
			mDb = db;
			mProviderDataType = dataType;
		}

		public int ProviderType
		{
			get { return mProviderDataType; }
		}

		public bool IsInteger
		{
			get { return mDb.IsIntegerType( mProviderDataType ); }
		}

		public bool IsNumeric
		{
			get { return mDb.IsNumericType( mProviderDataType ); }
		}

		public bool IsText
		{
			get { return mDb.IsTextType( mProviderDataType ); }
		}

		public bool IsDateTime
		{
			get { return mDb.IsDateTimeType( mProviderDataType ); }
		}

		public bool IsDate
		{
			get { return mDb.IsDateType( mProviderDataType ); }
		}

		public bool IsTime
		{
			get { return mDb.IsTimeType( mProviderDataType ); }
		}

		public bool IsTimeStamp
		{
			get { return mDb.IsTimeStampType( mProviderDataType ); }
		}

		public bool IsBoolean
		{
			get { return mDb.IsBooleanType( mProviderDataType ); }
		}

		public bool IsCurrency
		{
			get { return mDb.IsCurrencyType( mProviderDataType ); }
		}

		public bool IsSingle
		{
			get { return mDb.IsSingleType( mProviderDataType ); }
		}

		public bool IsWChar
		{
			get { return mDb.IsWCharType( mProviderDataType ); }
		}

		public bool IsGuid
		{
			get { return mDb.IsGuidType( mProviderDataType ); }
		}

		public bool IsBlobby
		{
			get { return mDb.IsBlobbyType( mProviderDataType ); }
		}

		public bool IsLongVarChar
		{
			get { return mDb.IsLongVarChar( mProviderDataType ); }
		}

		public bool IsLongVarWChar
		{
			get { return mDb.IsLongVarWChar( mProviderDataType ); }
		}

		public string Description
		{
			get { return mDb.GetDescription( mProviderDataType ); }
		}
	}

	public static class ExceptionMessages
	{
		public const Int32 InvalidLogin = 18456;
		public const Int32 UntrustedDomain = 18452;

		/// <summary>
		/// Returns the exception's own message for anything but a SqlException. For a SqlException
		/// with State 0 or 1, it hands off to the login-failure mapping; actionMessage stays empty
		/// unless that mapping sets it. For example, State 1 with Number 18456 returns the
		/// incorrect-credentials text and the try-different-credentials action, while State 2 with
		/// the same number returns the raw message.
		/// </summary>
		public static string Get( Exception ex, string server, out string actionMessage )
		{
			string message = string.Empty;
			actionMessage = string.Empty;
			if ( ex.GetType() != typeof( SqlException ) )
			{
				return ex.Message;
			}
			SqlException sqlException = ( SqlException )ex;
			byte stateCode = sqlException.State;
			switch ( stateCode )
			{
				case 0:
				case 1:
					message = HandleLoginFailures( sqlException, server, out actionMessage );
					break;
				default:
					message = ex.Message;
					break;
			}
			return message;
		}

		/// <summary>
		/// Chooses by error number. Numbers -1, 2 and 53 give the server-not-running text with the
		/// server name formatted in, plus a try-another-server action. InvalidLogin gives the
		/// incorrect-credentials pair, and UntrustedDomain gives the Windows authentication text
		/// with no action. Any other number falls back to the exception's message.
		/// </summary>
		private static string HandleLoginFailures( SqlException sqlException, string server, out string actionMessage )
		{
			actionMessage = string.Empty;
			switch ( sqlException.Number )
			{
				case ( -1 ):
				case ( 2 ):
				case ( 53 ):
					actionMessage = Res.Msg_TryDifferentServer;
					return string.Format( Res.Msg_ServerNotRunning, server );
				case ( InvalidLogin ):
					actionMessage = Res.Msg_TryDifferentCredentials;
					return Res.Msg_IncorrectCredentials;
				case ( UntrustedDomain ):
					return Res.Msg_WindowsAuth;
			}
			return sqlException.Message;
		}
	}

	/// <summary>
	/// ADO SchemaTable constants
	/// </summary>
	public static class Sch
	{
		/// <summary>
		/// Column names of ADO.NET schema tables as the schema methods return and read them; IsLong
		/// names the column that GetColumnsSchema adds itself.
		/// </summary>
		public const string Catalog = "TABLE_CATALOG";
		public const string TableSchema = "TABLE_SCHEMA";
		public const string TableName = "TABLE_NAME";
		public const string ColumnName = "COLUMN_NAME";
		public const string ColumnDataType = "DATA_TYPE";
		public const string IsNullable = "IS_NULLABLE";
		public const string IsLong = "IS_LONG";
		public const string MaxLength = "CHARACTER_MAXIMUM_LENGTH";		//used for calculating the size of BLOBS once they're arrived at
		public const string NumericScale = "NUMERIC_SCALE";
		public const string ColumnFlags = "COLUMN_FLAGS";
		public const string Ordinal = "ORDINAL_POSITION";

		#region	SchemaTable override constants
		public const string TableAlias = "TABLE_ALIAS";
		public const string TableCaption = "TABLE_CAPTION";
		public const string Hidden = "HIDDEN";
		public const string ColumnAlias = "COLUMN_ALIAS";
		public const string ColumnIsPrimaryKey = "IS_PRIMARY_KEY";
		public const string ColumnValidUses = "VALID_COLUMN_USES";
		public const string ColumnValidComparisonOperators = "VALID_COLUMN_COMPARISON_OPERATORS";
		#endregion

		public const string TableType = "TABLE_TYPE";
		public const string PKCatalog = "PK_TABLE_CATALOG";
		public const string PKSchema = "PK_TABLE_SCHEMA";
		public const string PKTable = "PK_TABLE_NAME";
		public const string PKColumn = "PK_COLUMN_NAME";
		public const string PKName = "PK_NAME";
		public const string FKCatalog = "FK_TABLE_CATALOG";
		public const string FKSchema = "FK_TABLE_SCHEMA";
		public const string FKTable = "FK_TABLE_NAME";
		public const string FKColumn = "FK_COLUMN_NAME";
		public const string RelationshipName = "RELATIONSHIP_NAME";
		public const string ColValueID = "VALUE_ID";
		public const string ColValueCaption = "VALUE_CAPTION";

		//Schema table types
		public const string TableTypeValue_Table = "TABLE";
		public const string TableTypeValue_View = "VIEW";
		public const string TableTypeValue_SystemView = "SYSTEM VIEW";
		public const string TableTypeValue_SystemTable = "SYSTEM TABLE";
		public const int MemoFieldLength = 1073741823;			//2^30-1
		public const string IsRelated = "IS_RELATED";
		public const string PFKOrdinal = "ORDINAL";			//ordinal position of key field in composite pk/fk

		/// <summary>
		/// Builds the table key from its three parts through Str.MakeKey; ColumnKey does the same
		/// with a fourth part.
		/// </summary>
		public static string TableKey( string catalog, string schema, string name )
		{
			return Str.MakeKey( catalog, schema, name );
		}

		/// <summary>
		/// Turns a delimiter-joined key into a dotted name. A key without Str.KeyDelimiter comes
		/// back unchanged. Otherwise, every delimiter, matched ignoring case, becomes '.', and dots
		/// at either end are trimmed. A key whose first part is empty therefore loses its leading
		/// dot, while dots between empty inner parts remain.
		/// </summary>
		public static string ExtractDelimiterlessKey( string key )
		{
			if(!key.Contains(Str.KeyDelimiter ) ) 
			{
				return key;
			}
			key = Str.Replace( key, Str.KeyDelimiter, ".", StringComparison.OrdinalIgnoreCase );
			return key.Trim( new [] { '.' } );
		}

		public static string ColumnKey( string catalog, string schema, string owner, string column )
		{
			return Str.MakeKey( catalog, schema, owner, column );
		}
	}
}
