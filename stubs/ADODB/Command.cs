// Stand-in for the ADODB COM library: ADODB.Command and its Parameters, run as an OdbcCommand with
// positional (?) parameters on the command's ODBC connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Reflection;

namespace ADODB
{
	public class _Command
	{
		public Connection ActiveConnection { get; set; }
		public string CommandText { get; set; }
		public CommandTypeEnum CommandType { get; set; } = CommandTypeEnum.adCmdText;
		public Parameters Parameters { get; } = new Parameters();

		public Parameter CreateParameter( string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value )
		{
			return new Parameter { Name = Name, Type = Type, Direction = Direction, Size = Size, Value = Value };
		}

		/// <summary>
		/// Runs the command; the rows it returns come back as a Recordset.
		/// </summary>
		public Recordset Execute( out object RecordsAffected, ref object Parameters, int Options )
		{
			using ( var command = new OdbcCommand( CommandText, ActiveConnection.Odbc ) { CommandType = ( CommandType )( int )CommandType } )
			{
				foreach ( Parameter parameter in this.Parameters.Items )
					command.Parameters.Add( new OdbcParameter { Value = parameter.Value == null || parameter.Value is Missing ? DBNull.Value : parameter.Value } );
				using ( var reader = command.ExecuteReader() )
				{
					var recordset = new Recordset( reader );
					RecordsAffected = reader.RecordsAffected;
					return recordset;
				}
			}
		}
	}

	public class Command : _Command
	{
	}

	public class Parameters
	{
		internal readonly List<Parameter> Items = new List<Parameter>();

		public void Append( object Object )
		{
			Items.Add( ( Parameter )Object );
		}

		public void Delete( object Index )
		{
			Items.Remove( this[ Index ] );
		}

		/// <summary>
		/// By 0-based position or by name.
		/// </summary>
		public Parameter this[ object Index ]
		{
			get { return Index is string ? Items.Find( p => p.Name == ( string )Index ) : Items[ Convert.ToInt32( Index ) ]; }
		}
	}

	public class Parameter
	{
		public string Name { get; set; }
		public DataTypeEnum Type { get; set; }
		public ParameterDirectionEnum Direction { get; set; }
		public int Size { get; set; }
		public object Value { get; set; }
		public int Attributes { get; set; }
	}
}
