/*
 * Reads the accounting host's dictionaries, data folders, company settings, custom descriptions,
 * modules and macro runs through cApplication. The Host fixture runs host.sh once per test class,
 * fails with the script's stderr when it exits non-zero, and exposes the installed system folder.
 * OpenSample opens an ODBC connection to Sample Company with fixed credentials and turns it into a
 * cDatabase through that folder. Tests that rename or delete installed files undo this in finally
 * or rewrite the file themselves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Lorrorio.Core;
using Lorrorio.Data.Connection;
using Lorrorio.Paris;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// The accounting host's dictionaries, data folders and settings on the stand-in host that
    /// stubs/Timberline/host.sh installs from tests/data/paris: files, registry values, the
    /// "Timberline Data" driver's tables and TSOBJECT.EXE.
    /// </summary>
    public class ParisTests : IClassFixture<ParisTests.Host>
    {
        /// <summary>
        /// xUnit builds this once for the whole class and passes it to each test's constructor.
        /// </summary>
        public class Host
        {
            public readonly string System;

            public Host()
            {
                // The stubs and bin folders both sit under the parent of the test output folder.
                string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
                var start = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", "Timberline", "host.sh") + "\"") { UseShellExecute = false, RedirectStandardError = true };
                using (var p = Process.Start(start))
                {
                    // Reading stderr to the end before WaitForExit keeps a full pipe from blocking
                    // the script.
                    string error = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    Assert.True(p.ExitCode == 0, error);
                }
                // The root of the installed host; the Dict, Data, Misc and Global folders used
                // below sit under it.
                System = Path.Combine(root, "bin", "Timberline", "Accounting");
            }
        }

        readonly Host mHost;
        /// <summary>
        /// xUnit makes a new test-class instance per test, so each test gets its own cApplication.
        /// </summary>
        readonly cApplication mApp = new cApplication(null);

        public ParisTests(Host host) { mHost = host; }

        string Sample { get { return Path.Combine(mHost.System, "Data", "Sample Company"); } }

        /// <summary>
        /// Formats a field's value list as "Id=Description" pairs, such as "O=Open C=Closed".
        /// </summary>
        static string Items(cDictField field) { return string.Join(" ", field.ListItems.ToList().Select(i => i.Id + "=" + i.Description)); }

        static string KeyFields(cDictKey key) { return string.Join(" ", key.Fields.ToList().Select(f => f.Field)); }

        [Fact]
        public void Dictionary_OnDemand_GivesRecordsFieldsKeysAndValueLists()
        {
            cDictionary dictionary = null;
            // Opening by the name "Jobs" loads the dictionary on demand; the test at 496 opens the
            // same file by path.
            Assert.Equal(ReturnCode.Success, mApp.OpenDictionary("Jobs", ref dictionary));
            // AppID is padded, hence the Trim before joining.
            Assert.Equal("JCM 9.5.2 Job Cost Master", dictionary.AppID.Trim() + " " + dictionary.Version + " " + dictionary.Description);
            Assert.Equal("O=Open C=Closed", Items(dictionary.Headers[0].Fields["JSTAT"]));

            cDictRecord job = dictionary.Records["R1"];
            Assert.Equal(cApplication.RecordFlags.IsODBCCreateable | cApplication.RecordFlags.HasNotesField, job.flags);
            Assert.Equal("JOB JDESC JCONT JTYPE JBILL JSTART", string.Join(" ", job.Fields.ToList().Select(f => f.FieldName)));
            cDictField contract = job.Fields["JCONT"];
            // JCONT is numeric, 10 long with 2 decimals, signed and shown with commas.
            Assert.Equal(new object[] { cDictField.epdTSDataType.eNumeric, 10, 2, cDictField.epdFieldFlags.eIsODBCReadable | cDictField.epdFieldFlags.eIsSigned | cDictField.epdFieldFlags.eIsIncludingCommas },
                new object[] { contract.DataType, contract.Length, contract.DecimalPlaces, contract.Flags });
            // This ID links the field to the custom description "%12" read in the
            // custom-descriptions test.
            Assert.Equal("%12", job.Fields["JOB"].CustomDescriptionID);
            Assert.Equal(cDictField.epdFieldFormat.eDateMDY, job.Fields["JSTART"].Format);
            Assert.Equal("R=Residential C=Commercial G=Government", Items(job.Fields["JTYPE"]));
            Assert.Equal("F=Fixed price T=Time and materials", Items(job.Fields["JBILL"]));
            // Key "1" is the primary key; K2 leads with JTYPE.
            Assert.Equal("JOB|JTYPE JOB", KeyFields(job.Keys["1"]) + "|" + KeyFields(job.Keys["K2"]));

            cDictRecord cost = dictionary.Records["R2"];
            // A hidden field of the primary key is shown; one outside it stays hidden.
            Assert.Equal(0, (int)(cost.Fields["CJOB"].Flags & cDictField.epdFieldFlags.eIsHidden));
            // CJOB belongs to the primary key CJOB CPHASE, so its hidden flag is cleared, while
            // CMEMO keeps it.
            Assert.NotEqual(0, (int)(cost.Fields["CMEMO"].Flags & cDictField.epdFieldFlags.eIsHidden));
            Assert.Equal("CJOB CPHASE", KeyFields(cost.Keys["1"]));
        }

        [Fact]
        public void Dictionary_ReadAtOnce_AgreesWithOnDemand()
        {
            cDictionary lazy = null, eager = null;
            // A full path to the .dct file with false reads the whole dictionary at once.
            Assert.Equal(ReturnCode.Success, mApp.OpenDictionary(Path.Combine(mHost.System, "Dict", "Jobs.dct"), ref eager, false));
            mApp.OpenDictionary("Jobs", ref lazy);
            // The dump covers every field's name, type, length, flags and list items and every
            // key, so any difference between the two readings shows.
            Func<cDictionary, string> dump = d => string.Join("\n", d.Records.ToList().Select(r =>
                string.Join(",", r.Fields.ToList().Select(f => f.FieldName + f.DataType + f.Length + f.Flags + Items(f)))
                + "|" + string.Join(",", r.Keys.ToList().Select(k => k.Description + ":" + KeyFields(k)))));
            Assert.Equal(dump(lazy), dump(eager));
            // An unknown dictionary name gives Fail.
            Assert.Equal(ReturnCode.Fail, mApp.OpenDictionary("Missing", ref eager));
        }

        [Fact]
        public void DataFolders_ComeFromTheCompanyList_AndAFolderIsAddedWhenValid()
        {
            // Closed Company is listed but has no ts.ctl.
            Assert.Equal(new[] { Sample + ": Sample Company" }, mApp.DataFolders.ToList().Select(f => f.Path + ": " + f.CompanyName));
            string added = Path.Combine(mHost.System, "Data", "New Company");
            Assert.True(cDataFolders.IsValidDataFolder(added));
            // CreateFolder returns null for a folder without a control file.
            Assert.Null(mApp.DataFolders.CreateFolder(Path.Combine(mHost.System, "Data", "Closed Company")));
            // Not in the list, so the company name comes from the folder's control file.
            Assert.Equal("New Company", mApp.DataFolders.CreateFolder(added).CompanyName);
            // New Company was added and Closed Company was not, so the count goes from 1 to 2.
            Assert.Equal(2, mApp.DataFolders.Count);
        }

        /// <summary>
        /// The optional app lets a test open Sample through a new cApplication instead of mApp.
        /// </summary>
        cDatabase OpenSample(cApplication app = null)
        {
            var connection = new wAdodbConnection();
            connection.ConnectionString = "Driver={Timberline Data};DBQ=" + Sample + ";UID=jcuser;PWD=jcpass";
            connection.Open();
            cDatabase database;
            string message;
            // The data folder wraps the open connection as a cDatabase; message is an out argument
            // that OpenConnection fills.
            Assert.Equal(ReturnCode.Success, (app ?? mApp).DataFolders.CreateFolder(Sample).OpenConnection(out database, connection, out message));
            return database;
        }

        [Fact]
        public void Database_CompanySettingsComeFromTheControlTablesAndTextFiles()
        {
            cDatabase database = OpenSample();
            cCompanyInformation company = database.CompanyInformation;
            Assert.Equal("Sample Company|Springfield|amAccrual|True", company.CompanyName + "|" + company.City + "|" + company.AccountingMethod + "|" + company.BatchesUsed);
            // TS.NAM's options (the last of a line among them), then the table's rows over them, then the defaults.
            cFileLocation macros = database.FileLocations["MAC"], estimates = database.FileLocations["EST"];
            // MAC comes from TS.NAM and points at the Global folder.
            Assert.Equal(Path.Combine(mHost.System, "Global"), macros.Path);
            Assert.Equal("ES Estimates|True|Bids Budgets", estimates.Description + "|" + estimates.Named + "|" + string.Join(" ", estimates.Names.Select(n => n.Value)));
            // RPT comes from a table row, which overrides TS.NAM.
            Assert.Equal("/tmp/lorrorio-timberline-reports", database.FileLocations["RPT"].Path);
            // TXT falls back to the default, the company folder itself.
            Assert.Equal(Sample, database.FileLocations["TXT"].Path);
            // One interface per module, in the order AP, JC, GL, with its post method and whether
            // it creates entries.
            Assert.Equal("AP Automatic True|JC Manual False|GL None False", string.Join("|", database.Postings.Interfaces.ToList().Select(i => i.ModuleId + " " + i.PostMethod + " " + i.CreateEntries)));

            // Without TS.NAM the defaults are still added.
            string names = Path.Combine(mHost.System, "Misc", "TS.NAM");
            File.Move(names, names + ".off");
            // The rename is undone in finally, so later tests see TS.NAM again even if the
            // assertion fails.
            try { Assert.Equal(Sample, OpenSample(new cApplication(null)).FileLocations["TXT"].Path); }
            finally { File.Move(names + ".off", names); }
        }

        [Fact]
        public void CustomDescriptions_ConvertCaptions_ValidateAndFormatValues()
        {
            cCustomDescriptions descriptions = OpenSample().CustomDescriptions;
            // %12 becomes its caption "Job number", %12.2 the caption of its section 2 ("Area"),
            // and %% a literal %.
            Assert.Equal("Job number: the Area of the Job number, 100%", descriptions.ConvertText("%12: the %12.2 of the %12, 100%%"));
            descriptions.Mode = epCustomDescMode.cdmStandard;
            // In standard mode the generic captions are used: "Job" and "Section 3".
            Assert.Equal("Job and Section 3", descriptions.ConvertText("%12 and %12.3"));

            cCustomDescription job = descriptions["%12"];
            Assert.Equal("##-###-####", job.Example);
            // The value is upper-cased and split by the ##-###-#### pattern: pk0879099 becomes
            // PK-087-9099.
            Assert.Equal("PK-087-9099", job.FormatValue("pk0879099"));
            string formatted = "", error = "";
            Assert.Equal(ReturnCode.Success, job.Validate("pk0879099", ref formatted));
            Assert.Equal("PK-087-9099", formatted);
            // Ten characters exceed the pattern's nine, so validation fails and reports "too
            // long".
            Assert.Equal(ReturnCode.Fail, job.Validate("PK08790999", ref formatted, ref error));
            Assert.Contains("too long", error);
            // ">" upper-cases, each "?" takes one character and "\-" is a literal dash.
            Assert.Equal(">??\\-???\\-????", job.InputMask());
            // Section 2 of pk0879099 is its characters 3 to 5: "087".
            Assert.Equal("087", job.SectionValue("pk0879099", 2));
            // %13 has a value list whose default is 02-000 and whose items are 02-100, 02-200 and
            // 02-300.
            Assert.Equal("02-000|02-100 02-200 02-300", descriptions["%13"].ValueList.DefaultValue + "|" + string.Join(" ", descriptions["%13"].ValueList));
        }

        [Fact]
        public void Host_OdbcDriverModulesVersionAndPaths()
        {
            Assert.True(cODBC.IsInstalled(cApplication.SystemDirectory));
            // The temp folder has no driver, so the check is false.
            Assert.False(cODBC.IsInstalled(Path.GetTempPath()));
            Assert.Equal("AP JC GL", string.Join(" ", mApp.Modules.ToList().Select(m => m.Id)));
            // Module titles are padded, hence the Trim.
            Assert.Equal("Job Cost", mApp.Modules["JC"].Title.Trim());
            Assert.Equal("9.5.2", cApplication.Version);
            Assert.Equal(mHost.System, cApplication.SystemDirectory);
        }

        [Fact]
        public void RunMacro_HandsTheMacroAndUserToTsObject()
        {
            string log = Path.Combine(mHost.System, "TSOBJECT.log"), macro = Path.Combine(Sample, "Month end.mac");
            // Deleting the log first means the poll below sees only this run's output.
            File.Delete(log);
            Assert.Equal(0, mApp.RunMacro(macro, "jcuser", "jcpass"));
            // The log can appear after RunMacro returns, so the test polls for up to 10 s (100 ×
            // 100 ms).
            for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
            // The last line must hold the macro path, the user and "run", separated by tabs.
            Assert.EndsWith(macro + "\tjcuser\trun", File.ReadAllText(log).TrimEnd());
        }
    }
}
