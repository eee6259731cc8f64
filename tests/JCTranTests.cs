/*
 * Tests JCBatch against a host prepared once per test class by the Host fixture. Host writes the
 * shared-directory registry value and runs host.sh through bash. Each test opens a batch on its
 * own temp folder, sets the transaction columns and then checks one result. That result is either
 * the rows posted to new.jct, the Amount or Units that AddValue and ReplaceValue compute from the
 * master values, or the exception Initialize or ReplaceValue throws.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using Lorrorio.OC.Import.JCTran;
using Microsoft.Win32;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// Job cost batches against the stand-in accounting host: stubs/Sage/host.sh seeds the
    /// shared directory and starts the PostgreSQL behind the "Timberline Data" driver.
    /// </summary>
    public class JCTranTests : IClassFixture<JCTranTests.Host>, IDisposable
    {
        /// <summary>
        /// xUnit builds this fixture once for the class, so the registry value is written and
        /// host.sh runs a single time before any test.
        /// </summary>
        public class Host
        {
            public Host()
            {
                // root is the parent of the test binaries folder and holds both bin and stubs.
                string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
                // The shared directory named here is the Shared folder beneath root/bin.
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Timberline\General"))
                    key.SetValue("Shared Directory", Path.Combine(root, "bin", "Sage", "Shared"));
                var start = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", "Sage", "host.sh") + "\"") { UseShellExecute = false, RedirectStandardError = true };
                using (var p = Process.Start(start))
                {
                    // stderr is read to the end before WaitForExit, so a script that writes a lot
                    // can't block on a full pipe; the text becomes the assertion message.
                    string error = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    Assert.True(p.ExitCode == 0, error);
                }
            }
        }

        // Transaction type codes of the stand-in host (stubs/Sage JctConstants.TransactionTypes).
        const int EstimatedProductionUnits = 3, PercentComplete = 16, ScheduledValue = 17, MiscWorksheet1 = 18;
        /// <summary>
        /// Each test instance gets a new GUID folder as the batch's company folder; Dispose deletes
        /// it with everything posted into it.
        /// </summary>
        readonly string mFolder = Path.Combine(Path.GetTempPath(), "JCTranTests", Guid.NewGuid().ToString("N"));

        public JCTranTests() { Directory.CreateDirectory(mFolder); }

        public void Dispose() { Directory.Delete(mFolder, true); }

        /// <summary>
        /// Defaults give a working batch; the Initialize test passes a missing folder or the
        /// password "wrong" to make Initialize fail.
        /// </summary>
        JCBatch Open(string folder = null, string password = "jcpass")
        {
            var batch = new JCBatch();
            batch.Initialize(folder ?? mFolder, "jcuser", password, "JCTranTests", "Test batch", new DateTime(2024, 3, 31));
            return batch;
        }

        [Fact]
        public void Batch_IsPostedWithTheColumnsSetOnEachTransaction()
        {
            var batch = Open();
            // Values are derived from i: for i = 2 the job is "1002", Amount 201, Units 6, and the
            // type is EstimatedProductionUnits.
            for (int i = 1; i <= 2; i++)
            {
                batch.NewTransaction();
                batch.Job = "100" + i;
                batch.Extra = "A" + i;
                batch.CostCode = "02-20" + i;
                batch.Category = "L" + i;
                batch.TransactionType = i == 1 ? ScheduledValue : EstimatedProductionUnits;
                batch.TransactionDate = new DateTime(2024, 3, 10 + i);
                batch.AccountingDate = new DateTime(2024, 3, 1);
                batch.Description = "Line " + i;
                batch.Amount = 100.5 * i;
                batch.Units = 3 * i;
                batch.UnitCost = 33.5;
                batch.Reference1 = "R1-" + i;
                batch.Reference2 = "R2-" + i;
                batch.SaveTransaction();
            }
            // A transaction that is started and then cancelled must not reach the posted file;
            // only the two saved rows may appear.
            batch.NewTransaction();
            batch.Job = "1009";
            batch.CancelTransaction();
            // Commit, then post, then dispose; the assertions read new.jct only after all three.
            batch.CommitTransactions();
            batch.PostBatch();
            batch.Dispose();

            var posted = new DataSet();
            posted.ReadXml(Path.Combine(mFolder, "new.jct"));
            // The posted file is XML that DataSet reads into a JCT table with one row per saved
            // transaction.
            DataRowCollection rows = posted.Tables["JCT"].Rows;
            Assert.Equal(2, rows.Count);
            // ItemArray follows column order: job, extra, cost code, category, type, both dates,
            // description, then amount, units and unit cost as decimals, then the two references.
            Assert.Equal(new object[] { "1002", "A2", "02-202", "L2", EstimatedProductionUnits, new DateTime(2024, 3, 12), new DateTime(2024, 3, 1), "Line 2", 201m, 6m, 33.5m, "R1-2", "R2-2" },
                         rows[1].ItemArray);
            Assert.Equal("1001", rows[0]["JOB"]);
            Assert.Equal(ScheduledValue, rows[0]["TTYPE"]);
        }

        [Fact]
        public void ReplaceAndAddValue_WriteTheDifferenceFromTheMasterValueAtEachLevel()
        {
            // Master values of job 1001 in stubs/Sage/master.sql.
            var batch = Open();
            batch.NewTransaction();
            batch.Job = "1001";
            batch.Extra = "";
            batch.CostCode = "02-200";
            batch.Category = "L";
            // With Category set, the value is taken from the category level; the blank fields pick
            // the level further down: no category means cost code, no cost code means extra,
            // nothing means job.
            batch.TransactionType = PercentComplete;
            // Percent complete is treated differently by the two calls: AddValue adds to the
            // master value (40 + 10 = 50), while ReplaceValue stores the figure itself.
            batch.AddValue(10);                     // category CPCTCP 40
            Assert.Equal(50, batch.Amount);
            batch.ReplaceValue(75);                 // percent complete is written as given
            Assert.Equal(75, batch.Amount);

            batch.Category = "";
            batch.TransactionType = ScheduledValue;
            // ReplaceValue writes target minus master, 1500 - 1200 = 300; the AddValue that
            // follows writes its argument unchanged.
            batch.ReplaceValue(1500);               // cost code POSV 1200
            Assert.Equal(300, batch.Amount);
            batch.AddValue(40);
            Assert.Equal(40, batch.Amount);
            batch.TransactionType = EstimatedProductionUnits;
            batch.ReplaceValue(650);                // cost code POPU 500, kept in Units
            // For production units the difference, 650 - 500 = 150, goes to Units and Amount stays
            // 0.
            Assert.Equal(new[] { 150.0, 0 }, new[] { batch.Units, batch.Amount });

            batch.CostCode = "";
            batch.Extra = "A";
            batch.TransactionType = ScheduledValue;
            batch.ReplaceValue(100000);             // extra XOCNT 90000
            Assert.Equal(10000, batch.Amount);

            batch.Extra = "";
            batch.TransactionType = MiscWorksheet1;
            batch.ReplaceValue(1250);               // job JJFAM1 1000 (second job record)
            Assert.Equal(250, batch.Amount);
            batch.Dispose();
        }

        [Fact]
        public void ReplaceValue_RefusesATypeTheLevelDoesNotKeep()
        {
            var batch = Open();
            batch.NewTransaction();
            batch.Job = "1001";
            batch.Category = "L";
            batch.TransactionType = ScheduledValue;
            // The message names the type code and the level chosen from the blank fields.
            Assert.Equal("Transaction type 17 is not valid at the category level.", Assert.ThrowsAny<Exception>(() => batch.ReplaceValue(1)).Message);
            batch.Dispose();
        }

        [Fact]
        public void Initialize_FailsOnABadCompanyFolderOrPassword()
        {
            string missing = Path.Combine(mFolder, "missing");
            // A missing company folder surfaces wrapped: the inner DirectoryNotFoundException
            // carries the path.
            Exception ex = Assert.ThrowsAny<Exception>(() => Open(missing));
            Assert.IsType<DirectoryNotFoundException>(ex.InnerException);
            Assert.Contains(missing, ex.InnerException.Message);

            // A wrong password is not wrapped: the driver's OdbcException reaches the caller
            // directly.
            ex = Assert.Throws<OdbcException>(() => Open(password: "wrong"));
            Assert.Contains("password authentication failed", ex.Message);
        }
    }
}
