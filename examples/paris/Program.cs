/*
 * Builds a cApplication over an ADO connection and prints what it reports: version, system
 * directory, whether the ODBC driver is installed, modules, drives and listed data folders. It
 * then picks a data folder (second argument, else the first listed one) and a dictionary (first
 * argument, else "Jobs"), and prints the dictionary's headers, records and keys, opening it a
 * second time with false as the extra argument. After that it gives the connection an ODBC string
 * for the chosen folder, opens it, and opens the folder's database through it. From the database
 * it prints company details, file locations, posting interfaces and custom descriptions, and
 * validates sample values. Last, it hands a macro file to RunMacro and calls Terminate.
 */
using System;
using System.IO;
using Lorrorio.Core;
using Lorrorio.Data.Connection;
using Lorrorio.Paris;

namespace ParisExample
{
    /// <summary>
    /// Host example for Lorrorio.Paris, on the stand-in accounting host that stubs/Timberline/host.sh
    /// installs: creates cApplication with an ADO connection to a data folder and prints what it gives:
    /// version and paths, the ODBC driver, modules and drives, the data folders, a dictionary, the
    /// company settings, custom descriptions, and a macro run. ParisExample [dictionary [data folder]].
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // The connection starts with no connection string; it gets one and is opened only at
            // the database step further down, after the folders and dictionaries have been read.
            var connection = new wAdodbConnection();
            var app = new cApplication(connection);

            Console.WriteLine("Version " + cApplication.Version + ", system directory " + cApplication.SystemDirectory);
            Console.WriteLine("ODBC driver installed: " + cODBC.IsInstalled(cApplication.SystemDirectory));
            foreach (cModule module in app.Modules) Console.WriteLine("Module " + module.Id + ":" + module.Title);
            Console.WriteLine("Drives: " + app.Drives.Count);
            foreach (cDrive drive in app.Drives) Console.WriteLine("Drive " + drive.Root + " " + drive.VolumeName + (drive.Active ? " (searched)" : ""));

            foreach (cDataFolder listed in app.DataFolders) Console.WriteLine("Data folder " + listed.Path + ": " + listed.CompanyName);
            // Example: with no arguments and one listed folder, that folder's path is used; with
            // no arguments and no folders, the path is "".
            string path = args.Length > 1 ? args[1] : app.DataFolders.Count > 0 ? app.DataFolders[0].Path : "";
            cDataFolder folder = app.DataFolders.CreateFolder(path);
            if (folder == null) { Console.WriteLine(path + " is not a data folder."); return 1; }
            // Looks for a sibling named New Company: a chosen path ending in Data/Sample Company
            // gives Data/New Company. It is opened with CreateFolder only when IsValidDataFolder
            // accepts it.
            string other = Path.Combine(Path.GetDirectoryName(path), "New Company");
            Console.WriteLine(other + (cDataFolders.IsValidDataFolder(other) ? " is a data folder of " + app.DataFolders.CreateFolder(other).CompanyName : " is not a data folder"));

            cDictionary dictionary = null;
            string dictionaryName = args.Length > 0 ? args[0] : "Jobs";
            // OpenDictionary fills the ref argument and reports through its ReturnCode; any code
            // other than Success exits with 1.
            if (app.OpenDictionary(dictionaryName, ref dictionary) != ReturnCode.Success) { Console.WriteLine("Dictionary " + dictionaryName + " not read."); return 1; }
            Console.WriteLine("Dictionary " + dictionary.AppID + " " + dictionary.Version + " " + dictionary.Description);
            foreach (cDictHeader header in dictionary.Headers) PrintFields("Header " + header.Description, header.Fields);
            foreach (cDictRecord record in dictionary.Records)
            {
                PrintFields("Record " + record.Key + " " + record.Description + " (" + record.flags + ")", record.Fields);
                foreach (cDictKey key in record.Keys)
                {
                    // Builds the key's field list with a space before each field name, e.g. fields
                    // Job and Phase give " Job Phase".
                    string fields = "";
                    foreach (cDictKeyField field in key.Fields) fields += " " + field.Field;
                    Console.WriteLine("  key " + key.Index + " " + key.Description + (key.IsPrimary ? " (primary):" : ":") + fields);
                }
            }

            cDictionary eager = null;
            // A separate variable keeps the second opening apart from the first, so the two
            // printouts come from two distinct OpenDictionary results.
            if (app.OpenDictionary(dictionaryName, ref eager, false) != ReturnCode.Success) { Console.WriteLine("Dictionary " + dictionaryName + " not read at once."); return 1; }
            foreach (cDictRecord record in eager.Records)
                Console.WriteLine("Read at once: record " + record.Description + ", " + record.Fields.Count + " fields, " + record.Keys.Count + " keys, " + record.Keys[record.Keys.Count - 1].Fields.Count + " fields in the last");

            // DBQ points the ODBC connection at the chosen folder, and the connection must be open
            // before OpenConnection is called with it.
            connection.ConnectionString = "Driver={Timberline Data};DBQ=" + folder.Path + ";UID=jcuser;PWD=jcpass";
            connection.Open();
            cDatabase database;
            string message;
            // OpenConnection returns the database and a message through out parameters; on failure
            // only the message is printed, and the program exits with 1.
            ReturnCode rc = folder.OpenConnection(out database, connection, out message);
            if (rc != ReturnCode.Success) { Console.WriteLine("Data folder not opened: " + message); return 1; }
            cCompanyInformation company = database.CompanyInformation;
            Console.WriteLine("Company " + company.CompanyName + ", " + company.Address1 + ", " + company.City + " " + company.State + " " + company.ZipCode
                + ", " + company.Telephone + ", " + company.AccountingMethod + (company.BatchesUsed ? ", batches" : ""));
            foreach (cFileLocation location in database.FileLocations)
                Console.WriteLine("Files " + location.Extension + " " + location.Description + ": " + location.Path + (location.Named ? " (named" + string.Concat(location.Names.ConvertAll(n => " " + n.Value)) + ")" : ""));
            foreach (cInterface link in database.Postings.Interfaces)
                Console.WriteLine("Interface " + link.ModuleId + ": " + link.PostMethod + (link.InterfaceActive ? ", active" : "") + (link.CreateEntries ? ", creates entries" : ""));

            cCustomDescriptions descriptions = database.CustomDescriptions;
            foreach (cCustomDescription description in descriptions)
                Console.WriteLine("Custom description " + description.Key + " " + description.GetDescription() + " (" + description.GetDescription(epCustomDescMode.cdmStandard)
                    + "), size " + description.Size + ", e.g. " + description.Example + (description.ValueList.Count > 0 ? ", values " + string.Join(" ", description.ValueList) + " default " + description.ValueList.DefaultValue : ""));
            // The template mixes plain %12 and %13, a dotted %12.2 and a doubled %%, so the
            // printed line shows how ConvertText handles each form.
            Console.WriteLine(descriptions.ConvertText("%12: enter the %13 of the %12.2 of the %12 (100%%)"));
            cCustomDescription job = descriptions["%12"];
            // The samples are a lowercase value, a hyphenated one, one a character longer (10
            // against 9) and an empty string, each run through both Validate and FormatValue.
            foreach (string value in new[] { "pk0879099", "PK-087-9099", "PK08790999", "" })
            {
                // Both are declared inside the loop, so each value starts from empty strings and
                // no output carries over from the previous sample.
                string formatted = "", error = "";
                Console.WriteLine("Validate '" + value + "': " + (job.Validate(value, ref formatted, ref error) == ReturnCode.Success ? "valid" : error)
                    + "; formatted " + formatted + "; FormatValue " + job.FormatValue(value));
            }

            string macro = Path.Combine(folder.Path, "Month end.mac");
            app.RunMacro(macro, "jcuser", "jcpass");
            Console.WriteLine("Macro " + macro + " handed to TSOBJECT.EXE");
            app.Terminate();
            return 0;
        }

        /// <summary>
        /// One line per field: ordinal, name, description, type and length, with ".places" only
        /// when DecimalPlaces is above 0 (length 12 with 2 places prints "12.2"). The format is
        /// added only when it is not eNoFormat, the custom description ID only when it is
        /// non-empty, then each list item as " id=description".
        /// </summary>
        static void PrintFields(string title, cDictFields fields)
        {
            Console.WriteLine(title);
            foreach (cDictField field in fields)
            {
                string items = "";
                foreach (cDictListItem item in field.ListItems) items += " " + item.Id + "=" + item.Description;
                Console.WriteLine("  " + field.Ordinal + " " + field.FieldName + " " + field.Description + ": " + field.DataType + " " + field.Length
                    + (field.DecimalPlaces > 0 ? "." + field.DecimalPlaces : "") + (field.Format != cDictField.epdFieldFormat.eNoFormat ? " " + field.Format : "")
                    + " " + field.Flags + (field.CustomDescriptionID.Length > 0 ? " " + field.CustomDescriptionID : "") + items);
            }
        }
    }
}
