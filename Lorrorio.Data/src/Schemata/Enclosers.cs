/*
 * Wraps catalog, schema, table and column names in the enclosing characters of a given SQL
 * dialect, using one Enclosers instance per level, and joins them with dots into qualified
 * references. Qualified names are built from the innermost part outward and stop at the first
 * empty part, so any outer parts beyond that gap are dropped.
 */
using System;
using Lorrorio.Core.Utility;

namespace Lorrorio.Data.Schemata
{
	public class ColumnNameEnclosers : Lorrorio.Core.Utility.Enclosers
	{
		public ColumnNameEnclosers()
			: base( "\"" )
		{
		}

		public ColumnNameEnclosers( string enclosers )
			: base( enclosers )
		{
		}

		/// <summary>
		/// Leaves '*' bare, so a wildcard column as in t.* is not enclosed; any other value goes
		/// through the base encloser.
		/// </summary>
		public override string Enclose( object value )
		{
			if(Convert.ToString( value ) == "*")
			{
				return value.ToString();
			}
			return base.Enclose( value );
		}
	}

	/// <summary>
	/// To support different sql standards
	/// </summary>
	public class SchemaEnclosers
	{
		public readonly Enclosers Catalog;
		public readonly Enclosers Schema;
		public readonly Enclosers Table;
		public readonly Enclosers Column;

		/// <summary>
		/// A column given as a string is wrapped in ColumnNameEnclosers so '*' stays bare; the
		/// overload taking an Enclosers for the column uses it as given.
		/// </summary>
		public SchemaEnclosers( string catalog, string schema, string table, string column )
			:this(catalog, schema, table, new ColumnNameEnclosers( column ))
		{
		}

		public SchemaEnclosers( string catalog, string schema, string table, Enclosers column )
			: this( new Enclosers( catalog ), new Enclosers( schema ), new Enclosers( table ), column )
		{
		}

		public SchemaEnclosers( Enclosers catalog, Enclosers schema, Enclosers table, Enclosers column )
		{
			Catalog = catalog;
			Schema = schema;
			Table = table;
			Column = column;
		}

		#region Query SQL
		public string EncloseCatalog( object catalog )
		{
			return Catalog.Enclose( catalog );
		}

		public string EncloseSchema( object schema )
		{
			return Schema.Enclose( schema );
		}

		public string EncloseTable( object tableName )
		{
			return Table.Enclose( tableName );
		}

		public string EncloseColumn( object columnName )
		{
			return Column.Enclose( columnName );
		}
		#endregion

		/// <summary>
		/// For example, table 'Orders', an empty schema and catalog 'Sales' yield only the enclosed
		/// Orders: the empty schema stops the chain, so the catalog is dropped. An empty table
		/// returns null.
		/// </summary>
		public string GetQualifiedTableReference( string catalog, string schema, string table )
		{
			string fullName = null;
			if ( EncloseElement( ref fullName, table, Table ) )
			{
				if ( EncloseElement( ref fullName, schema, Schema ) )
				{
					EncloseElement( ref fullName, catalog, Catalog );
				}
			}
			if ( !string.IsNullOrEmpty( fullName ) )
			{
				fullName = Str.TrimEnd( fullName, "." );
			}
			return fullName;
		}

		public string GetQualifiedColumnReference( string catalog, string schema, string table, string column )
		{
			string fullName = null;
			if ( EncloseElement( ref fullName, column, Column ) )
			{
				if ( EncloseElement( ref fullName, table, Table ) )
				{
					if ( EncloseElement( ref fullName, schema, Schema ) )
					{
						EncloseElement( ref fullName, catalog, Catalog );
					}
				}
			}
			if ( !string.IsNullOrEmpty( fullName ) )
			{
				fullName = Str.TrimEnd( fullName, "." );
			}
			return fullName;
		}

		/// <summary>
		/// Prepends the enclosed name and a dot, leaving a trailing dot that the callers trim. An
		/// empty or null name leaves the reference unchanged and returns false, so the outer levels
		/// are skipped.
		/// </summary>
		private bool EncloseElement( ref string reference, string name, Enclosers enclosers )
		{
			if ( string.IsNullOrEmpty( name ) )
			{
				return false;
			}
			reference = enclosers.Enclose( name ) + "." + reference;
			return true;
		}
	}
}
