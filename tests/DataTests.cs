/*
 * Runs one set of connection-wrapper scenarios against live database servers, with each subclass
 * supplying its own wrapper, connection string, password, identifier casing, table prefix and drop
 * statement. Before each test, the subclass constructor runs a server script, and it must exit
 * with 0. Each test opens its own connection through Open and closes it at the end. CheckSchema
 * builds a parent/child pair plus an index, then compares the schema rowsets with what it created.
 * Subclasses override ForeignKeys and ForeignKeySides where a provider restricts or names the
 * foreign-key rowset differently. The MySql, Odbc and Adodb classes share one server, so the
 * distinct prefixes keep their tables apart.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lorrorio.Data;
using Lorrorio.Data.Connection;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// The jobs of Lorrorio.Data's connection wrappers against real servers on 127.0.0.1: the
    /// private MariaDB and Firebird that .ci/mariadb.sh and .ci/firebird.sh start (run here too).
    /// Each wrapper class below runs the same jobs through its own provider.
    /// </summary>
    public abstract class DataTests
    {
        /// <summary>
        /// Shared by every wrapper that reaches the server started by mariadb.sh: MySql, Odbc, and
        /// Adodb through inheritance.
        /// </summary>
        protected const string MariaDbPassword = "lorrorio_pw";
        /// <summary>
        /// Read once per process; a default port is used only when the variable is unset.
        /// </summary>
        protected static readonly string MariaDbPort = Environment.GetEnvironmentVariable("LORRORIO_MARIADB_PORT") ?? "33061";

        /// <summary>
        /// The root is the parent of the folder holding the test assembly. Each subclass
        /// constructor calls this, and xUnit builds a new instance for every test, so the script
        /// must tolerate being run again while its server is already up.
        /// </summary>
        protected static void StartServer(string script)
        {
            var root = Path.GetDirectoryName(Path.GetDirectoryName(typeof(DataTests).Assembly.Location));
            using (var process = Process.Start(new ProcessStartInfo("bash", Path.Combine(root, ".ci", script)) { UseShellExecute = false }))
            {
                // Blocks until the script finishes, so the server is ready before the test body
                // connects; any non-zero exit fails the test at once.
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// Returns a fresh, unopened wrapper; Open and the wrong-password check each take their
        /// own.
        /// </summary>
        protected abstract DbConnectionAbstraction NewConnection();
        protected abstract string ConnectionString(string password);
        protected abstract string Password { get; }
        /// <summary>Drops the table if it is there (each table name is the wrapper's own).</summary>
        protected abstract void Drop(DbConnectionAbstraction db, string table);
        /// <summary>
        /// Maps an identifier to the form in which the server reports it; the Firebird subclass
        /// upper-cases it, so lookups by column or table name match.
        /// </summary>
        protected virtual string Name(string name) { return name; }
        /// <summary>
        /// Starts every table and index name, so subclasses sharing one database never drop each
        /// other's tables.
        /// </summary>
        protected abstract string Prefix { get; }

        /// <summary>
        /// The password goes both into the connect arguments and into the connection string. The
        /// caller owns the opened wrapper and must Close it.
        /// </summary>
        protected DbConnectionAbstraction Open()
        {
            var db = NewConnection();
            db.OpenDatabase(new DbConnectArgs("lorrorio_test", "lorrorio", Password), ConnectionString(Password));
            return db;
        }

        [Fact]
        public void OpenDatabase_OpensAndClosesAndWrongPasswordGivesDbConnectionException()
        {
            var db = Open();
            Assert.True(db.IsOpen);
            Assert.Equal("lorrorio", db.UserName);
            db.Close();
            Assert.False(db.IsOpen);

            var wrong = NewConnection();
            // A separate wrapper is used so the first one's closed state plays no part. The
            // failure must surface as DbConnectionException with the provider's error kept as
            // InnerException, and the wrapper must not count as open.
            var e = Assert.Throws<DbConnectionException>(() => wrong.OpenDatabase(new DbConnectArgs("lorrorio_test", "lorrorio", "wrong"), ConnectionString("wrong")));
            Assert.NotNull(e.InnerException);
            Assert.False(wrong.IsOpen);
        }

        [Fact]
        public void Commands_RunWithPositionalParametersAndReadBack()
        {
            var db = Open();
            string table = Name(Prefix + "_item");
            // Removes a table left by an earlier run, which would otherwise make CREATE fail.
            Drop(db, table);
            db.ExecuteNonQuery("CREATE TABLE " + table + " (id INTEGER NOT NULL PRIMARY KEY, name VARCHAR(40))", "create");
            // The row count from ExecuteNonQuery is checked: one row for a single-row insert.
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO " + table + " (id, name) VALUES (3, 'Third')", "insert"));

            // Placeholders are bound by position in AddParameter order, so index 0 is the integer
            // id and index 1 is the VARCHAR name.
            var insert = new DataCommand(db);
            insert.CommandText = "INSERT INTO " + table + " (id, name) VALUES (?, ?)";
            insert.AddParameter(new DbDataType(db, db.IntegerType));
            insert.AddParameter(new DbDataType(db, db.VarCharType));
            // The first row passes its id as the text "1", so the integer parameter must convert
            // it. The apostrophe in the name only survives if the value is bound rather than
            // pasted into the SQL.
            foreach (var row in new[] { new object[] { "1", "O'Neil" }, new object[] { 2, "Second" } })
            {
                object result = null;
                Assert.Equal(Core.ReturnCode.Success, insert.SetParameterValue(0, row[0], ref result));
                Assert.Equal(Core.ReturnCode.Success, insert.SetParameterValue(1, row[1], ref result));
                // GetDT executes the insert with the current parameter values; its returned table
                // is not used.
                insert.GetDT();
            }
            object error = null;
            // Text that is not a number is rejected with Failed, and the error message comes back
            // through the ref argument.
            Assert.Equal(Core.ReturnCode.Failed, insert.SetParameterValue(0, "one", ref error));
            Assert.Contains("invalid number", Convert.ToString(error));

            var count = new DataCommand(db);
            // With rows 1, 2 and 3 stored, id >= 2 matches 2 and 3, so the count is 2. The alias
            // goes through Name because Firebird reports it in upper case.
            count.CommandText = "SELECT COUNT(*) AS N FROM " + table + " WHERE id >= ?";
            count.AddParameter(new DbDataType(db, db.IntegerType));
            object ignored = null;
            count.SetParameterValue(0, 2, ref ignored);
            Assert.Equal(2, Convert.ToInt32(count.ExecuteScalar(Name("N"))));

            var rows = db.GetDT("SELECT id, name FROM " + table + " ORDER BY id").Rows;
            // Rows 1 and 2 came through the parameterised command and row 3 through plain SQL;
            // each row is joined as "id name" in id order.
            Assert.Equal(new[] { "1 O'Neil", "2 Second", "3 Third" }, rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]).ToArray());

            // A null value is stored as NULL, not as empty text.
            insert.SetParameterValue(0, 4, ref error);
            // Parameter 0 already holds 4 from the line above, so this adds row 4 with a null
            // name.
            insert.SetParameterValue(1, null, ref error);
            insert.GetDT();

            var select = new DataCommand(db);
            select.CommandText = "SELECT name FROM " + table + " ORDER BY id";
            // Row 4 sorts last, so its NULL must come back from the reader as DBNull.Value after
            // the three names.
            var reader = select.ExecuteReader();
            var names = new System.Collections.Generic.List<object>();
            while (reader.Read())
                names.Add(reader[Name("name")]);
            Assert.Equal(new object[] { "O'Neil", "Second", "Third", DBNull.Value }, names);
            db.Close();
        }

        /// <summary>
        /// Tables, columns with their provider type normalised to a DbDataType, primary key,
        /// foreign key sides and indexes of a parent/child pair.
        /// </summary>
        protected void CheckSchema(string catalog, string schema, bool keys = true)
        {
            var db = Open();
            string parent = Name(Prefix + "_parent"), child = Name(Prefix + "_child");
            // The child is dropped before the parent because its foreign key references the
            // parent.
            Drop(db, child);
            Drop(db, parent);
            db.ExecuteNonQuery("CREATE TABLE " + parent + " (id INTEGER NOT NULL PRIMARY KEY, name VARCHAR(40) NOT NULL, price DECIMAL(10,2), added TIMESTAMP)", "create");
            db.ExecuteNonQuery("CREATE TABLE " + child + " (id INTEGER NOT NULL PRIMARY KEY, parent_id INTEGER, FOREIGN KEY (parent_id) REFERENCES " + parent + " (id))", "create");
            db.ExecuteNonQuery("CREATE INDEX " + Name(Prefix + "_ix_name") + " ON " + parent + " (name)", "index");

            // Restricted to the parent's name and type TABLE, so exactly one row must come back.
            var tables = db.GetTablesSchema(catalog, schema, parent, "TABLE");
            Assert.Equal(parent, Assert.Single(tables.Rows.Cast<DataRow>())["TABLE_NAME"]);

            var columns = db.GetColumnsSchema(catalog, schema, parent).Rows.Cast<DataRow>()
                .ToDictionary(r => Convert.ToString(r["COLUMN_NAME"]), r => new DbDataType(db, Convert.ToInt32(r["DATA_TYPE"])));
            Assert.Equal(new[] { "added", "id", "name", "price" }.Select(Name), columns.Keys.OrderBy(k => k));
            Assert.True(columns[Name("id")].IsInteger);
            Assert.True(columns[Name("name")].IsText);
            // DECIMAL(10,2) must count as numeric but not integer, and the VARCHAR column as text
            // only.
            Assert.True(columns[Name("price")].IsNumeric && !columns[Name("price")].IsInteger);
            Assert.True(columns[Name("added")].IsDateTime);
            Assert.False(columns[Name("name")].IsNumeric);

            if (keys)
            {
                var pk = Assert.Single(db.GetPrimaryKeySchema(catalog, schema, parent).Rows.Cast<DataRow>());
                // Trimmed because names can come back padded with spaces; ORDINAL is only checked
                // to be present as a column.
                Assert.Equal(Name("id"), Convert.ToString(pk["COLUMN_NAME"]).Trim());
                Assert.True(pk.Table.Columns.Contains("ORDINAL"));

                // Exactly one foreign key must link the pair, listed as primary-key side then
                // foreign-key side.
                var fk = Assert.Single(ForeignKeys(db, catalog, schema, parent, child).Rows.Cast<DataRow>());
                Assert.Equal(new[] { parent, child }, ForeignKeySides(fk));
            }

            var indexes = db.GetIndexesSchema(parent).Rows.Cast<DataRow>().Select(r => Convert.ToString(r["INDEX_NAME"]).Trim()).ToList();
            Assert.Contains(Name(Prefix + "_ix_name"), indexes);
            db.Close();
        }

        protected virtual DataTable ForeignKeys(DbConnectionAbstraction db, string catalog, string schema, string parent, string child)
        {
            // By default the rowset is restricted by the foreign-key table alone, with nulls for
            // the referenced side.
            return db.GetForeignKeySchema(catalog, schema, child, null, null, null);
        }

        /// <summary>The primary-key table, then the foreign-key table.</summary>
        protected virtual string[] ForeignKeySides(DataRow fk)
        {
            return new[] { Convert.ToString(fk["PK_TABLE_NAME"]), Convert.ToString(fk["FK_TABLE_NAME"]) };
        }
    }

    public class MySqlDataTests : DataTests
    {
        /// <summary>
        /// Starts or reuses the server before each test instance.
        /// </summary>
        public MySqlDataTests() { StartServer("mariadb.sh"); }
        protected override string Prefix => "my";
        protected override string Password => MariaDbPassword;
        protected override DbConnectionAbstraction NewConnection() { return new wMySqlConnection(); }
        protected override string ConnectionString(string password) { return "Server=127.0.0.1;Port=" + MariaDbPort + ";Database=lorrorio_test;Uid=lorrorio;Pwd=" + password; }
        protected override void Drop(DbConnectionAbstraction db, string table) { db.ExecuteNonQuery("DROP TABLE IF EXISTS " + table, "drop"); }

        [Fact]
        public void Schema_TablesColumnsKeysAndIndexes() { CheckSchema(null, "lorrorio_test"); }
    }

    public class FirebirdDataTests : DataTests
    {
        public FirebirdDataTests() { StartServer("firebird.sh"); }
        protected override string Prefix => "fb";
        protected override string Password => "lorrorio_fb";
        protected override string Name(string name) { return name.ToUpperInvariant(); }
        protected override DbConnectionAbstraction NewConnection() { return new wFirebirdConnection(); }
        protected override string ConnectionString(string password)
        {
            // The database file lives in this folder, which the firebird.sh script is expected to
            // use as well.
            var dir = Environment.GetEnvironmentVariable("LORRORIO_FIREBIRD_DIR") ?? "/tmp/lorrorio-firebird";
            var port = Environment.GetEnvironmentVariable("LORRORIO_FIREBIRD_PORT") ?? "30501";
            return "DataSource=127.0.0.1;Port=" + port + ";Database=" + dir + "/lorrorio_test.fdb;User=SYSDBA;Pooling=false;Password=" + password;
        }
        protected override void Drop(DbConnectionAbstraction db, string table)
        {
            // Looks the name up in the catalog so DROP runs only for a table that exists. The name
            // arrives already upper-cased by Name.
            if (db.GetDT("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = '" + table + "'").Rows.Count > 0)
                db.ExecuteNonQuery("DROP TABLE " + table, "drop");
        }

        [Fact]
        public void Schema_TablesColumnsKeysAndIndexes() { CheckSchema(null, null); }

        protected override string[] ForeignKeySides(DataRow fk)
        {
            // Firebird's rowset uses REFERENCED_TABLE_NAME for the primary-key side and TABLE_NAME
            // for the foreign-key side.
            return new[] { Convert.ToString(fk["REFERENCED_TABLE_NAME"]), Convert.ToString(fk["TABLE_NAME"]) };
        }
    }

    public class OdbcDataTests : DataTests
    {
        public OdbcDataTests() { StartServer("mariadb.sh"); }
        protected override string Prefix => "odbc";
        protected override string Password => MariaDbPassword;
        protected override DbConnectionAbstraction NewConnection() { return new wOdbcConnection(); }
        /// <summary>
        /// Reaches the same server as the MySql class through the named ODBC driver.
        /// </summary>
        protected override string ConnectionString(string password) { return "Driver={MariaDB Unicode};Server=127.0.0.1;Port=" + MariaDbPort + ";Database=lorrorio_test;Uid=lorrorio;Pwd=" + password; }
        protected override void Drop(DbConnectionAbstraction db, string table) { db.ExecuteNonQuery("DROP TABLE IF EXISTS " + table, "drop"); }

        /// <summary>ODBC's GetSchema has no key collections, on any system.</summary>
        [Fact]
        public virtual void Schema_TablesColumnsKeysAndIndexes()
        {
            Stubs.OdbcMetaData.Register();
            // The database name is passed as the catalog here, and key checks are skipped.
            CheckSchema("lorrorio_test", null, keys: false);
        }
    }

    /// <summary>
    /// Inherits the constructor, password and Drop of the ODBC class but uses its own prefix.
    /// </summary>
    public class AdodbDataTests : OdbcDataTests
    {
        protected override string Prefix => "ado";
        protected override DbConnectionAbstraction NewConnection() { return new wAdodbConnection(); }
        /// <summary>
        /// Puts the ADO provider in front of the ODBC connection string.
        /// </summary>
        protected override string ConnectionString(string password) { return "Provider=MSDASQL;" + base.ConnectionString(password); }

        [Fact]
        public override void Schema_TablesColumnsKeysAndIndexes() { CheckSchema("lorrorio_test", null); }

        /// <summary>ADO's foreign-key rowset is restricted by the primary-key side first.</summary>
        protected override DataTable ForeignKeys(DbConnectionAbstraction db, string catalog, string schema, string parent, string child)
        {
            // Both catalog and schema are given for the parent side and again for the child side.
            return db.GetForeignKeySchema(catalog, schema, parent, catalog, schema, child);
        }
    }
}
