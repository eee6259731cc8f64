// Stand-in for the ADODB COM library: ADODB.Connection, handing the work on to an ODBC connection
// (System.Data.Odbc over unixODBC). The connection string is an ODBC one; a Provider entry (the
// ODBC provider, MSDASQL) is dropped.
using System.Data;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace ADODB
{
	public class Connection
	{
		internal readonly OdbcConnection Odbc = new OdbcConnection();
		internal string OdbcConnectionString;

		public string ConnectionString { get; set; }

		public int State
		{
			get { return ( int )( Odbc.State == ConnectionState.Open ? ObjectStateEnum.adStateOpen : ObjectStateEnum.adStateClosed ); }
		}

		public string DefaultDatabase
		{
			get { return Odbc.Database; }
		}

		public void Open( string ConnectionString = "", string UserID = "", string Password = "", int Options = -1 )
		{
			if ( !string.IsNullOrEmpty( ConnectionString ) )
				this.ConnectionString = ConnectionString;
			OdbcConnectionString = Regex.Replace( this.ConnectionString ?? "", @"(^|;)\s*Provider\s*=[^;]*", "", RegexOptions.IgnoreCase ).Trim( ';' );
			if ( !string.IsNullOrEmpty( UserID ) )
				OdbcConnectionString += ";UID=" + UserID + ";PWD=" + Password;
			Odbc.ConnectionString = OdbcConnectionString;
			Odbc.Open();
		}

		public void Close()
		{
			Odbc.Close();
		}

		/// <summary>
		/// The schema rowset from the ODBC catalog function that matches it; Restrictions is an
		/// object[] in the order of the rowset's restriction columns.
		/// </summary>
		public Recordset OpenSchema( SchemaEnum Schema, object Restrictions, object SchemaID )
		{
			return new Recordset( OdbcCatalog.Read( OdbcConnectionString, Schema, ( object[] )Restrictions ) );
		}
	}
}
