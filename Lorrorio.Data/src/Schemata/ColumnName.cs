namespace Lorrorio.Core.Data
{
	/// <summary>
	/// Column names of the provider schema tables; each constant is its own name.
	/// </summary>
	public static class ColumnName
	{
		public const string COLUMN_NAME = "COLUMN_NAME";
		public const string CONSTRAINT_CATALOG = "CONSTRAINT_CATALOG";
		public const string CONSTRAINT_NAME = "CONSTRAINT_NAME";
		public const string DATA_TYPE = "DATA_TYPE";
		/// <summary>
		/// FK_ and PK_ names follow the key rowsets; OdbcCatalog renames ODBC's columns to them,
		/// e.g. FKTABLE_CAT becomes FK_TABLE_CATALOG.
		/// </summary>
		public const string FK_COLUMN_NAME = "FK_COLUMN_NAME";
		public const string FK_NAME = "FK_NAME";
		public const string FK_TABLE_CATALOG = "FK_TABLE_CATALOG";
		public const string FK_TABLE_NAME = "FK_TABLE_NAME";
		public const string FK_TABLE_SCHEMA = "FK_TABLE_SCHEMA";
		public const string INDEX_CATALOG = "INDEX_CATALOG";
		public const string INDEX_NAME = "INDEX_NAME";
		public const string INDEX_SCHEMA = "INDEX_SCHEMA";
		public const string IS_NULLABLE = "IS_NULLABLE";
		/// <summary>
		/// ORDINAL is a column's position within a key (ODBC's KEY_SEQ); ORDINAL_POSITION is its
		/// position in a table or index.
		/// </summary>
		public const string ORDINAL = "ORDINAL";
		public const string ORDINAL_POSITION = "ORDINAL_POSITION";
		public const string PK_COLUMN_NAME = "PK_COLUMN_NAME";
		public const string PK_NAME = "PK_NAME";
		public const string PK_TABLE_CATALOG = "PK_TABLE_CATALOG";
		public const string PK_TABLE_NAME = "PK_TABLE_NAME";
		public const string PK_TABLE_SCHEMA = "PK_TABLE_SCHEMA";
		public const string REFERENCED_COLUMN_NAME = "REFERENCED_COLUMN_NAME";
		public const string REFERENCED_TABLE_NAME = "REFERENCED_TABLE_NAME";
		public const string REFERENCED_TABLE_SCHEMA = "REFERENCED_TABLE_SCHEMA";
		public const string TABLE_CATALOG = "TABLE_CATALOG";
		public const string TABLE_NAME = "TABLE_NAME";
		public const string TABLE_SCHEMA = "TABLE_SCHEMA";
	}
}
