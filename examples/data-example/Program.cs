/*
 * Connects to a MySQL-compatible server, rebuilds a small table, fills it through one reusable
 * parameterized command, then prints the rows and four kinds of schema information. Command-line
 * arguments are positional (server, port, database, user, password), and each falls back to a
 * default when absent. Dropping before creating lets every run start from an empty table. The
 * insert's four parameters are added once, in placeholder order, before any values are set, and
 * the same command then runs once per row.
 */
using System;
using System.Data;
using Lorrorio.Data;
using Lorrorio.Data.Connection;

namespace DataExample
{
    /// <summary>
    /// Host example for Lorrorio.Data: opens a MariaDB/MySQL database through wMySqlConnection,
    /// creates a table, inserts two rows with positional parameters, reads them back and prints
    /// the table's schema. Server settings: DataExample [server [port [database [user [password]]]]]
    /// (defaults: the private server that .ci/mariadb.sh starts on 127.0.0.1).
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Returns args[i] only when at least i+1 arguments were given; with two arguments, index 1
        /// gives the second one and index 2 gives the default.
        /// </summary>
        static string Arg(string[] args, int i, string dflt)
        {
            return args.Length > i ? args[i] : dflt;
        }

        static int Main(string[] args)
        {
            // Indexes 2 to 4 supply the database, user and password; the connection string reads
            // them back from connectArgs, so both carry the same values.
            var connectArgs = new DbConnectArgs(Arg(args, 2, "lorrorio_test"), Arg(args, 3, "lorrorio"), Arg(args, 4, "lorrorio_pw"));
            string connectionString = "Server=" + Arg(args, 0, "127.0.0.1") + ";Port=" + Arg(args, 1, "33061") + ";Database=" + connectArgs.Database
                                      + ";Uid=" + connectArgs.UserName + ";Pwd=" + connectArgs.Password;
            using (var db = new wMySqlConnection())
            {
                db.OpenDatabase(connectArgs, connectionString);
                Console.WriteLine("Connected to " + db.Database + " as " + db.UserName);

                // Without this drop, a second run would fail at CREATE TABLE because the table
                // would already exist.
                db.ExecuteNonQuery("DROP TABLE IF EXISTS example_item", "drop");
                db.ExecuteNonQuery("CREATE TABLE example_item (id INT NOT NULL PRIMARY KEY, name VARCHAR(40) NOT NULL, price DECIMAL(10,2), added DATETIME, INDEX ix_example_item_name (name))", "create");

                var insert = new DataCommand(db);
                insert.CommandText = "INSERT INTO example_item (id, name, price, added) VALUES (?, ?, ?, ?)";
                insert.AddParameter(new DbDataType(db, db.IntegerType));
                insert.AddParameter(new DbDataType(db, db.VarCharType));
                insert.AddParameter(new DbDataType(db, (int)MySql.Data.MySqlClient.MySqlDbType.Decimal));
                insert.AddParameter(new DbDataType(db, (int)MySql.Data.MySqlClient.MySqlDbType.DateTime));
                // The second row passes its price and date as strings next to the typed values of
                // the first, so both kinds go through the same parameters.
                object[][] rows = { new object[] { 1, "Widget", 2.5, new DateTime(2024, 1, 2, 3, 4, 5) }, new object[] { 2, "Gadget", "10.75", "2024-02-03" } };
                foreach (var row in rows)
                {
                    // result starts as null for each row and is passed by reference to every
                    // SetParameterValue call of that row.
                    object result = null;
                    for (int i = 0; i < row.Length; i++)
                        insert.SetParameterValue(i, row[i], ref result);
                    // The command runs only after all four values of the current row have been
                    // set.
                    insert.GetDT();
                }

                Console.WriteLine();
                Console.WriteLine("Rows:");
                foreach (DataRow row in db.GetDT("SELECT id, name, price, added FROM example_item ORDER BY id").Rows)
                    Console.WriteLine("  " + string.Join(" | ", row.ItemArray));

                Console.WriteLine();
                Console.WriteLine("Tables:");
                // Each schema query is narrowed to the current database and the example table,
                // with null as the first argument.
                foreach (DataRow row in db.GetTablesSchema(null, db.Database, "example_item", "TABLE").Rows)
                    Console.WriteLine("  " + row["TABLE_NAME"] + " (" + row["TABLE_TYPE"] + ")");
                Console.WriteLine("Columns:");
                foreach (DataRow row in db.GetColumnsSchema(null, db.Database, "example_item").Rows)
                    Console.WriteLine("  " + row["COLUMN_NAME"] + ": " + new DbDataType(db, Convert.ToInt32(row["DATA_TYPE"])).Description
                                      + (Convert.ToBoolean(row["IS_NULLABLE"]) ? " null" : " not null"));
                Console.WriteLine("Primary key:");
                foreach (DataRow row in db.GetPrimaryKeySchema(null, db.Database, "example_item").Rows)
                    Console.WriteLine("  " + row["PK_NAME"] + ": " + row["COLUMN_NAME"]);
                Console.WriteLine("Indexes:");
                foreach (DataRow row in db.GetIndexesSchema("example_item").Rows)
                    Console.WriteLine("  " + row["INDEX_NAME"]);
                db.Close();
            }
            return 0;
        }
    }
}
