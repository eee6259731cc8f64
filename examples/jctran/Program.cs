// Host example for Lorrorio.OfficeConnector.Import.JCTran: does the import add-in's part with a job
// cost batch (JCBatch), then prints the batch as the accounting host posted it to the company data
// folder. Arguments: [dataFolder [userName [password]]], by default the stand-in host's sample company.
using System;
using System.Data;
using System.IO;
using Lorrorio.OC.Import.JCTran;

namespace JCTranExample
{
    static class Program
    {
        // Transaction type codes of the stand-in host (stubs/Sage JctConstants.TransactionTypes).
        const int PercentComplete = 16, ScheduledValue = 17;

        static int Main(string[] args)
        {
            // With no arguments the data folder is Data/Sample Company under the program's base
            // directory and the user and password are jcuser and jcpass; each argument given
            // overrides only its own value.
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sage", "Data", "Sample Company");
            string user = args.Length > 1 ? args[1] : "jcuser";
            string password = args.Length > 2 ? args[2] : "jcpass";
            try
            {
                IJCBatch batch = new JCBatch();
                // Initialize comes first. Each transaction is then built by NewTransaction, its
                // fields, one value call and SaveTransaction, and both are committed and posted
                // together.
                batch.Initialize(folder, user, password, "JCTran example", "Scheduled value and percent complete", DateTime.Today);

                batch.NewTransaction();
                batch.Job = "1001";
                batch.CostCode = "02-200";
                batch.TransactionType = ScheduledValue;
                batch.TransactionDate = DateTime.Today;
                // The accounting date is day 1 of the current month, e.g. on the 17th it is the
                // 1st of that same month.
                batch.AccountingDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                batch.Description = "Revised scheduled value";
                batch.Reference1 = "CO-7";
                batch.ReplaceValue(1500);
                batch.SaveTransaction();

                batch.NewTransaction();
                batch.Job = "1001";
                batch.CostCode = "02-200";
                // Unlike the scheduled value transaction, this one sets a Category, and its Units
                // and UnitCost are 0.
                batch.Category = "L";
                batch.TransactionType = PercentComplete;
                batch.TransactionDate = DateTime.Today;
                batch.AccountingDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                batch.Description = "Labor progress";
                batch.Units = 0;
                batch.UnitCost = 0;
                batch.Reference2 = "Week 12";
                batch.AddValue(10);
                batch.SaveTransaction();

                batch.CommitTransactions();
                batch.PostBatch();
                batch.Dispose();
            }
            catch (Exception ex)
            {
                // Prints the inner exception's message when there is one, else the exception's
                // own, and exits with 1 before the posted file is read.
                Console.Error.WriteLine((ex.InnerException ?? ex).Message);
                return 1;
            }

            var posted = new DataSet();
            // The posted batch is read back as XML from new.jct in the data folder; its extended
            // properties print first, then every row of every table.
            posted.ReadXml(Path.Combine(folder, "new.jct"));
            Console.WriteLine("Posted batch in " + Path.Combine(folder, "new.jct"));
            foreach (System.Collections.DictionaryEntry e in posted.ExtendedProperties)
                Console.WriteLine("  " + e.Key + ": " + e.Value);
            foreach (DataTable table in posted.Tables)
                foreach (DataRow row in table.Rows)
                {
                    Console.WriteLine(table.TableName + " transaction:");
                    // Names are padded to 9 characters so values line up; a longer name prints in
                    // full.
                    foreach (DataColumn column in table.Columns)
                        Console.WriteLine("  " + column.ColumnName.PadRight(9) + row[column]);
                }
            return 0;
        }
    }
}
