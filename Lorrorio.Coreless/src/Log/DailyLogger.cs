using System;
using System.IO;

namespace Lorrorio.Coreless.Log
{
    /// <summary>
    /// Writes to a daily text log file, which is open and read only when needed, but goes unwritten when a file task fails, which only lasts a moment.
    /// </summary>
    public class DailyLogger : BufferedLogger
    {
        /// <summary>
        /// The date of the file now in use; AppendLine compares it with today to decide when to
        /// roll over.
        /// </summary>
        private DateTime mCurrentLogDate;

        public DailyLogger()
            : base()
        {
            // This runs after the base constructor has started the flush timer, and it sets the
            // first Path from the date.
            InitializeLogFileForToday();
        }

        protected virtual String CustomColumnHeaders
        {
            get { return "Message"; }
        }

        public override String ColumnHeaders
        {
            // PrefixColumns ends with an empty item, so it already carries the tab before the
            // custom headers.
            get { return PrefixColumns + CustomColumnHeaders; }
        }

        private static String EntryPrefix(EntryType type)
        {
            // The trailing empty item leaves a tab after Type, so the caller's info columns start
            // right after it.
            return String.Join("\t", iStr.TimeStamp, Environment.UserDomainName, Environment.MachineName, Environment.UserName, EntryTypeString(type), String.Empty);
        }

        private static String PrefixColumns
        {
            get { return string.Join("\t", "Time", "Domain", "Machine", "User", "Type", String.Empty); }
        }

        /// <summary>
        /// Returns the EntryType value for any matching enum name by entry type name case ignored.
        /// </summary>
        public static EntryType EntryTypeEnum(String fromText)
        {
            // Any enum name is recognised, in any case; an unknown name maps to Uninitialized. A
            // null argument throws.
            String type = fromText.ToUpper();

            switch (type)
            {
                case "TRACE":
                    return EntryType.Trace;
                case "INFORMATION":
                    return EntryType.Information;
                case "ACTION":
                    return EntryType.Action;
                case "PROMPT":
                    return EntryType.Prompt;
                case "WARNING":
                    return EntryType.Warning;
                case "EXCEPTION":
                    return EntryType.Exception;
                case "INNEREXCEPTION":
                    return EntryType.InnerException;
                case "DEVELOPERALERT":
                    return EntryType.DeveloperAlert;

                default:
                    return EntryType.Uninitialized;
            }
        }

        /// <summary>
        /// Returns a readable one-word description of the entry type or TYPE-O for an unsupported entry type.
        /// </summary>
        public static String EntryTypeString(EntryType type)
        {
            switch (type)
            {
                case EntryType.Uninitialized:
                    return "";
                case EntryType.Trace:
                    return "Trace";
                case EntryType.Information:
                    return "Information";
                case EntryType.Action:
                    return "Action";
                case EntryType.Prompt:
                    return "Prompt";
                case EntryType.Warning:
                    return "Warning";
                case EntryType.Exception:
                    return "Exception";
                case EntryType.InnerException:
                    return "InnerException";
                case EntryType.DeveloperAlert:
                    return "DeveloperAlert";
                default:
                    return "TYPE-O";
            }
        }

        /// <summary>
        /// Inset time stamp, user name and process information and enum type in front of parameters and flush buffer if needed.
        /// </summary>
        public String AddEntry(EntryType type, params String[] info)
        {
            // Info values are joined with tabs and not escaped, so a tab or line break inside a
            // value shifts the columns.
            String bufferText = EntryPrefix(type) + String.Join("\t", info);
            AppendLine(bufferText);
            return bufferText;
        }

        protected virtual String BaseFileName
        {
            get { return BaseFileNameDefault; }
        }

        /// <summary>
        /// Override this when you need to send a log file to a better default folder.
        /// </summary>
        public virtual String Folder
        {
            get { return iData.Common(iData.Scope.AllUsers); }
        }

        /// <summary>
        /// Switches to a new log file when the date has changed, then buffers the text entry.
        /// </summary>
        public override void AppendLine(String text)
        {
            // The rollover check runs on write, not on a schedule, so a new day's file is only
            // created when the first entry of that day arrives.
            if (DateTime.Compare(mCurrentLogDate, DateTime.Today) < 0)
                InitializeLogFileForToday();

            base.AppendLine(text);
        }

        /// <summary>
        /// Creates the path to a log file for today.
        /// </summary>
        private void InitializeLogFileForToday()
        {
            // The flush comes first so buffered lines from the old day go to the old day's file
            // before Path changes.
            TryFlushBuffer();
            mCurrentLogDate = DateTime.Today;
            UpdateLogFilePath();
        }

        private void UpdateLogFilePath()
        {
            // Setting Path also flushes again and raises FilePathChanged when the value differs.
            Path = System.IO.Path.Combine(Folder, this.GetLogFileNameForDate());
        }

        /// <summary>
        /// Returns the base name for a log file using the date passed in the format -yyyy-mm-dd which is lowercase iso8601 for sorting by name.
        /// </summary>
        public string GetLogFileNameForDate()
        {
            return GetLogFileNameForDate(BaseFileName, mCurrentLogDate);
        }

        /// <summary>
        /// Returns the base name for a log file using the date passed in the format -yyyy-mm-dd which is lowercase iso8601 for sorting by name.
        /// </summary>
        public static string GetLogFileNameForDate(System.DateTime date)
        {
            return GetLogFileNameForDate(BaseFileNameDefault, date);
        }

        /// <summary>
        /// Returns the base name for a log file using the date passed in the format -yyyy-mm-dd which is lowercase iso8601 for sorting by name.
        /// </summary>
        public static string GetLogFileNameForDate(String baseName, System.DateTime date)
        {
            String pattern = GetLogFilePattern(baseName);
            // The * in the pattern is replaced by the date, e.g. base "Log" on 2024-03-05 gives
            // "Log-2024-03-05.txt", and the names sort by date.
            return pattern.Replace("*", date.ToString(iStr.DateFormat));
        }

        /// <summary>
        /// Returns the base file name for all daily logs: Log
        /// </summary>
        public static String BaseFileNameDefault = "Log";

        /// <summary>
        /// A * functions as a wildcard matching any string.
        /// </summary>
        public static String DefaultLogFilePattern
        {
            get { return GetLogFilePattern(BaseFileNameDefault); }
        }

        public static String GetLogFilePattern(String fileNameBase)
        {
            return fileNameBase + "-*.txt";
        }

        public enum EntryType
        {
            Uninitialized,
            Trace,
            Information,
            Action,
            Prompt,
            Warning,
            Exception,
            InnerException,
            DeveloperAlert
        }
    }
}
